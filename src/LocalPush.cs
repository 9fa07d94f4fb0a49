/*
 * Keeps every created notification in a static list so all can be cancelled at once, and passes
 * key, title, message and delay on to PriveLio.Alarm.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalPush
{
    public static List<LocalPush> localPushList = new List<LocalPush>();
	public string key;
    public string title;
    public string message;
    public float seconds;

    public LocalPush(string key, string title, string message, float seconds)
    {
        localPushList.Add(this);
        Set(key, title, message, seconds);
    }

    public LocalPush Set(string key, string title, string message, float seconds)
    {
        // With this format string, a key of "daily" is stored as "localpush..daily".
        this.key = string.Format("{0}.{1}", "localpush.", key);
        this.title = title;
        this.message = message;
        this.seconds = seconds;

        return this;
    }
    /// <summary>
    /// Changes only the text; key and delay stay as they were.
    /// </summary>
    public LocalPush Set(string title, string message)
    {
        this.title = title;
        this.message = message;

        return this;
    }

    public virtual void Register()
    {
        // The fire time is counted from when Register is called, not from when the object was
        // made.
        PriveLio.Alarm.Register(key, title, message, DateTime.Now.AddSeconds(seconds), false);
    }
	public void UnRegister()
	{
        PriveLio.Alarm.Unregister(key);
	}

    public static void UnRegisterAll()
    {
        localPushList.ForEach((push) =>
        {
            push.UnRegister();
        });
        // Once the list is emptied, a final call also clears notifications that no listed object
        // covers.
        localPushList.Clear();
        PriveLio.Alarm.AllUnregister();
    }
}
