/*
 * Serializable, mutable key/value pair whose fields Unity stores. Mobile_anchored_position
 * subclasses it to map aspect ratios to positions.
 */
using System;

using UnityEngine;

[Serializable]
public class KeyValuePairClass<TKey, TValue>
{
    [SerializeField]
    private TKey m_key;

    [SerializeField]
    private TValue m_value;

    public KeyValuePairClass()
    {
    }

    public KeyValuePairClass(TKey key)
    {
        Key = key;
    }

    /// <summary>
    /// Chains to the key constructor, so the key is set before the value.
    /// </summary>
    public KeyValuePairClass(TKey key, TValue value) : this(key)
    {
        Value = value;
    }

    public TKey Key
    {
        get { return m_key; }
        set { m_key = value; }
    }

    public TValue Value
    {
        get { return m_value; }
        set { m_value = value; }
    }
}
