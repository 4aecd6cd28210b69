using System;
using System.Collections.Generic;

/// <summary>
/// Named events with one object argument. Several listeners can share a name; a name nobody
/// listens to does nothing.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, Action<object>> eventDictionary = new Dictionary<string, Action<object>>();

    public static void StartListening(string eventName, Action<object> listener)
    {
        Action<object> thisEvent;
        if (eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            eventDictionary[eventName] = thisEvent + listener;
        }
        else
        {
            eventDictionary.Add(eventName, listener);
        }
    }

    public static void TriggerEvent(string eventName, object arg)
    {
        Action<object> thisEvent;
        if (!eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            return;
        }

        foreach (Action<object> listener in thisEvent.GetInvocationList())
        {
            // Listeners stay registered when their scene is unloaded, so one whose object has been
            // destroyed is skipped.
            if (listener.Target is UnityEngine.Object o && o == null)
            {
                continue;
            }
            listener(arg);
        }
    }
}
