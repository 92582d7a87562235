/*
 * String-keyed event bus: the listeners of each event name are merged into one multicast delegate
 * in a static table, and DispatchEvent calls it with up to two arguments. The table outlives
 * scenes, so listeners must be removed when their owner goes away.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
    static Dictionary<string, Delegate> s_eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T1, T2>(string eventType, Action<T1, T2> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T1, T2>(string eventType, Action<T1, T2> handler)
    {
        Remove(eventType, handler);
    }

    public static void DispatchEvent(string eventType)
    {
        // The as cast gives null when the stored delegate has another signature, so a dispatch
        // with mismatched argument types does nothing; e.g. listeners added as Action<float> are
        // not called by DispatchEvent<Transform> on the same name.
        Action callback = Get(eventType) as Action;
        if (callback != null)
        {
            callback();
        }
    }

    public static void DispatchEvent<T>(string eventType, T arg)
    {
        Action<T> callback = Get(eventType) as Action<T>;
        if (callback != null)
        {
            callback(arg);
        }
    }

    public static void DispatchEvent<T1, T2>(string eventType, T1 arg1, T2 arg2)
    {
        Action<T1, T2> callback = Get(eventType) as Action<T1, T2>;
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        s_eventTable.TryGetValue(eventType, out d);
        // Combine with a null d returns the handler itself for a first listener; adding a handler
        // of a different delegate type under an existing name throws.
        s_eventTable[eventType] = Delegate.Combine(d, handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!s_eventTable.TryGetValue(eventType, out d))
        {
            return;
        }
        d = Delegate.Remove(d, handler);
        // Dropping the empty entry keeps Get returning null for names with no listeners left.
        if (d == null)
        {
            s_eventTable.Remove(eventType);
        }
        else
        {
            s_eventTable[eventType] = d;
        }
    }

    static Delegate Get(string eventType)
    {
        Delegate d;
        s_eventTable.TryGetValue(eventType, out d);
        return d;
    }
}
