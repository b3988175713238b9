/*
 * Declares an empty marker attribute, one per field or property.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class ShowInInspectorAttribute : Attribute
{
}
