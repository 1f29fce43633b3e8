/*
 * Provides a publish/subscribe hub keyed by event name. Each name maps to one UnityEvent, created
 * on the first StartListening for it, and TriggerEvent invokes every listener currently
 * registered. The static methods go through a scene instance found lazily, whose dictionary Init
 * creates once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventController : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static EventController eventManager;

    public static EventController instance
    {
        get
        {
            // The search repeats on each access until an active EventController exists in the
            // scene. Until then instance is null and the error is logged.
            if (!eventManager)
            {
                eventManager = FindObjectOfType (typeof (EventController)) as EventController;

                if (!eventManager)
                {
                    Debug.LogError ("There needs to be one active EventManger script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init (); 
                }
            }

            return eventManager;
        }
    }

    void Init ()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening (string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.AddListener (listener);
        } 
        else
        {
            thisEvent = new UnityEvent ();
            thisEvent.AddListener (listener);
            instance.eventDictionary.Add (eventName, thisEvent);
        }
    }

    public static void StopListening (string eventName, UnityAction listener)
    {
        // Tests the cached field instead of instance, so unsubscribing before any lookup never
        // starts a scene search.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.RemoveListener (listener);
        }
    }

    public static void TriggerEvent (string eventName)
    {
        UnityEvent thisEvent = null;
        // A name that never had a listener registered is ignored.
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.Invoke ();
        }
    }
}
