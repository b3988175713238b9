using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset Resources/StarterSave/EventsScriptableObject that holds the game's events in their
/// starting state; Events loads it anew on every reset.
/// </summary>
public class EventsScriptableObject : ScriptableObject
{
    public List<NewEvent> Events = new List<NewEvent>();
}
