/*
 * All callers share the static Instance, which keeps listeners per event key in lists of
 * delegates. The typed overloads funnel into Add, Remove and Has. Dispatch looks up the key and
 * calls each listener in the order added, passing data only to AY_EventHandler listeners.
 */
using System;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    /// <summary>
    /// Event bus: listeners (AY_EventHandler gets the data, AY_EmptyHandler does not) by event type,
    /// a string or an AY_EventType, matched with Equals. A listener is held once per type.
    /// </summary>
    public class AY_EventDispatcher
    {
        public static readonly AY_EventDispatcher Instance = new AY_EventDispatcher();

        /// <summary>
        /// Keys match by their own equality, so a string key and a boxed enum value each match only
        /// their own kind; lists stay in the map after they empty.
        /// </summary>
        private Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();

        public void Dispatch(object eventType, object data = null)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventType, out list))
            {
                return;
            }
            // Iterating a copy lets a listener add or remove listeners during dispatch. Such
            // changes apply from the next dispatch, so a listener removed mid-dispatch is still
            // called this time.
            foreach (Delegate d in list.ToArray())
            {
                // Only the two handler types can be stored, so anything that is not an
                // AY_EventHandler is an AY_EmptyHandler.
                if (d is AY_EventHandler)
                {
                    ((AY_EventHandler)d)(data);
                }
                else
                {
                    ((AY_EmptyHandler)d)();
                }
            }
        }

        public void AddListener(object eventType, AY_EventHandler handler) { Add(eventType, handler); }
        public void AddListener(object eventType, AY_EmptyHandler handler) { Add(eventType, handler); }
        public void RemoveListener(object eventType, AY_EventHandler handler) { Remove(eventType, handler); }
        public void RemoveListener(object eventType, AY_EmptyHandler handler) { Remove(eventType, handler); }
        public bool HasListener(object eventType, AY_EventHandler handler) { return Has(eventType, handler); }
        public bool HasListener(object eventType, AY_EmptyHandler handler) { return Has(eventType, handler); }

        public void UpdateListener(bool toAdd, object eventType, AY_EventHandler callback)
        {
            if (toAdd) { Add(eventType, callback); } else { Remove(eventType, callback); }
        }

        public void UpdateListener(bool toAdd, object eventType, AY_EmptyHandler callback)
        {
            if (toAdd) { Add(eventType, callback); } else { Remove(eventType, callback); }
        }

        /// <summary>Removes every listener whose target is obj.</summary>
        public void RemoveListenerOfObject(object obj)
        {
            foreach (List<Delegate> list in listeners.Values)
            {
                // Each delegate's target object is compared; listeners bound to other objects
                // stay.
                list.RemoveAll(d => d.Target == obj);
            }
        }

        private void Add(object eventType, Delegate handler)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventType, out list))
            {
                list = listeners[eventType] = new List<Delegate>();
            }
            // Delegates are equal when their target and method match, so adding the same method of
            // the same object twice keeps one entry.
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        private void Remove(object eventType, Delegate handler)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(eventType, out list))
            {
                list.Remove(handler);
            }
        }

        private bool Has(object eventType, Delegate handler)
        {
            List<Delegate> list;
            return listeners.TryGetValue(eventType, out list) && list.Contains(handler);
        }
    }
}
