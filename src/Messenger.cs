using System;
using System.Collections.Generic;

/// <summary>
/// Keeps event listeners under their event names, with the Callback delegates of Callback.cs.
/// </summary>
public static class Messenger
{
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        Delegate listeners;
        eventTable.TryGetValue(eventType, out listeners);
        eventTable[eventType] = (Callback)listeners + handler;
    }
}
