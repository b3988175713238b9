using System;
using System.Collections.Generic;

/// <summary>Game-wide events sent through InGameEventManager.</summary>
public enum InGameEvents
{
    OnSettingsLoaded,
    OnProfileLoaded,
    /// <summary>Sent with a bool: whether the purchase went through.</summary>
    OnPurchaseResult,
}

/// <summary>Event bus: handlers subscribe to an InGameEvents value and get the object sent with it.</summary>
public static class InGameEventManager
{
    static readonly Dictionary<InGameEvents, Action<object>> handlers = new Dictionary<InGameEvents, Action<object>>();

    public static void Subsribe(InGameEvents gameEvent, Action<object> handler)
    {
        Action<object> current;
        handlers.TryGetValue(gameEvent, out current);
        handlers[gameEvent] = current + handler;
    }

    public static void Unsubsribe(InGameEvents gameEvent, Action<object> handler)
    {
        Action<object> current;
        if (handlers.TryGetValue(gameEvent, out current))
            handlers[gameEvent] = current - handler;
    }

    public static void SendEvent(InGameEvents gameEvent, object data = null)
    {
        Action<object> current;
        if (handlers.TryGetValue(gameEvent, out current) && current != null)
            current(data);
    }
}
