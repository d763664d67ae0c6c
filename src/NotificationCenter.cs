/*
 * Observers register per notification name in one dictionary held by the shared DefaultCenter, and
 * posting is a synchronous call made on the caller's thread. A post looks up the name's list and
 * wraps sender, name and data in one Notification that every called observer shares. It then walks
 * a snapshot of that list, dropping destroyed observers and finding each live one's method by
 * reflection. Registration and removal only change the list, so an observer stays registered until
 * RemoveObserver runs or its component is destroyed and a later post prunes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Posting calls the method named after the notification on every observer registered for it,
/// private ones too, with the Notification when the method takes one argument; as with Unity's
/// SendMessage, an observer's exception is logged and the others still run.
/// </summary>
public class NotificationCenter
{
    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component aSender, string aName, Hashtable aData)
        {
            sender = aSender;
            name = aName;
            data = aData;
        }
    }

    /// <summary>
    /// Created on the first read of DefaultCenter; every later read returns the same instance and
    /// its observers.
    /// </summary>
    private static NotificationCenter _defaultCenter;

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (_defaultCenter == null)
            {
                _defaultCenter = new NotificationCenter();
            }
            return _defaultCenter;
        }
    }

    /// <summary>
    /// A name's list keeps observers in registration order, and posts call them in that order; a
    /// list stays in the map even after its last observer is removed.
    /// </summary>
    private Dictionary<string, List<Component>> _observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!_observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            _observers.Add(name, list);
        }
        // Adding the same observer twice for one name keeps a single entry, so each post calls it
        // once.
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    /// <summary>
    /// Removing from a name that was never registered, or an observer not in its list, does
    /// nothing.
    /// </summary>
    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (_observers.TryGetValue(name, out list))
        {
            list.Remove(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, null);
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> list;
        if (!_observers.TryGetValue(name, out list))
        {
            // With no list for the name, no Notification is built and nothing is called.
            return;
        }
        Notification notification = new Notification(sender, name, data);
        // The loop runs over a copy, so the Remove below and any observer that adds or removes
        // observers during the call do not disturb the iteration.
        foreach (Component observer in list.ToArray())
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // such observers are pruned here, one post after their destruction.
            if (observer == null)
            {
                list.Remove(observer);
                continue;
            }
            // Finds public and non-public instance methods of the observer's own type; a private
            // method declared only in a base class is not returned, and an observer without a
            // matching method is skipped.
            MethodInfo method = observer.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                continue;
            }
            try
            {
                // A one-parameter method receives the Notification; a parameterless one is invoked
                // with no arguments.
                method.Invoke(observer, method.GetParameters().Length == 1 ? new object[] { notification } : null);
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps the observer's exception, so the inner one is logged to show the
                // observer's own stack trace.
                Debug.LogException(e.InnerException);
            }
        }
    }
}
