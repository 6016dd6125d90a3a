/*
 * Routes events by MESSAGE_EVENTS key to multicast handlers kept in static dictionaries, with one
 * class for each argument count from zero to three. Listeners register with AddListener, Broadcast
 * invokes every handler for a key with the given arguments, and RemoveListener detaches them. Each
 * set of type arguments is its own class with its own table, so a Messenger<int> broadcast reaches
 * only handlers added through Messenger<int>.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger
{

    /// <summary>
    /// Keys stay once added, and a key whose handlers have all been removed maps to null rather
    /// than disappearing.
    /// </summary>
    private static Dictionary<MESSAGE_EVENTS, Delegate> eventTable = new Dictionary<MESSAGE_EVENTS, Delegate>();

    public static void AddListener(MESSAGE_EVENTS eventType, Delegate handler)
    {
        // Seeding the key with null lets the indexer read below succeed, and
        // Delegate.Combine(null, handler) yields just handler.
        if(!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
        // Adding the same handler twice stores it twice, so one broadcast calls it twice.
        eventTable[eventType] = (Delegate)Delegate.Combine(eventTable[eventType], handler);
    }

    public static void RemoveListener(MESSAGE_EVENTS eventType, Delegate handler)
    {
        // Reading the indexer throws KeyNotFoundException if this event type was never added, and
        // removing a handler that was added twice takes out only its last copy.
        eventTable[eventType] = (Delegate)Delegate.Remove(eventTable[eventType], handler);
    }

    public static void Broadcast(MESSAGE_EVENTS eventType)
    {
        Delegate callback;
        // A missing key or a null entry makes the broadcast a silent no-op.
        if (eventTable.TryGetValue(eventType, out callback))
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}

public static class Messenger<T>
{

    /// <summary>
    /// This table is shared only by callers using the same T.
    /// </summary>
    private static Dictionary<MESSAGE_EVENTS, Delegate<T>> eventTable = new Dictionary<MESSAGE_EVENTS, Delegate<T>>();

    public static void AddListener(MESSAGE_EVENTS eventType, Delegate<T> handler)
    {
        if(!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
        eventTable[eventType] = (Delegate<T>)Delegate.Combine(eventTable[eventType], handler);
    }

    public static void RemoveListener(MESSAGE_EVENTS eventType, Delegate<T> handler)
    {
        eventTable[eventType] = (Delegate<T>)Delegate.Remove(eventTable[eventType], handler);
    }

    public static void Broadcast(MESSAGE_EVENTS eventType, T arg1)
    {
        Delegate<T> callback;
        if (eventTable.TryGetValue(eventType, out callback))
        {
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }
}

public static class Messenger<T, U> {
	
	private static Dictionary<MESSAGE_EVENTS, Delegate<T, U>> eventTable = new Dictionary<MESSAGE_EVENTS, Delegate<T, U>>();

    public static void AddListener(MESSAGE_EVENTS eventType, Delegate<T, U> handler)
    {
        if(!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
        eventTable[eventType] = (Delegate<T, U>)Delegate.Combine(eventTable[eventType], handler);
    }

    public static void RemoveListener(MESSAGE_EVENTS eventType, Delegate<T, U> handler)
    {
        eventTable[eventType] = (Delegate<T, U>)Delegate.Remove(eventTable[eventType], handler);
    }

    public static void Broadcast(MESSAGE_EVENTS eventType, T arg1, U arg2)
    {
        Delegate<T, U> callback;
        if (eventTable.TryGetValue(eventType, out callback))
        {
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }
    }
}

public static class Messenger<T, U, V> {
	
	private static Dictionary<MESSAGE_EVENTS, Delegate<T, U, V>> eventTable = new Dictionary<MESSAGE_EVENTS, Delegate<T, U, V>>();

    public static void AddListener(MESSAGE_EVENTS eventType, Delegate<T, U, V> handler)
    {
        if(!eventTable.ContainsKey(eventType))
        {
            eventTable.Add(eventType, null);
        }
        eventTable[eventType] = (Delegate<T, U, V>)Delegate.Combine(eventTable[eventType], handler);
    }

    public static void RemoveListener(MESSAGE_EVENTS eventType, Delegate<T, U, V> handler)
    {
        eventTable[eventType] = (Delegate<T, U, V>)Delegate.Remove(eventTable[eventType], handler);
    }

    /// <summary>
    /// Handlers run in the order they were added, and all receive the same three arguments.
    /// </summary>
    public static void Broadcast(MESSAGE_EVENTS eventType, T arg1, U arg2, V arg3)
    {
        Delegate<T, U, V> callback;
        if (eventTable.TryGetValue(eventType, out callback))
        {
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
        }
    }
}
