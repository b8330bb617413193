/*
 * Keeps one multicast delegate per event name. Register combines handlers into it and UnRegister
 * removes them, so Trigger runs a name's handlers in the order they were registered.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    /// <summary>Named game events: Trigger calls every handler registered for the name.</summary>
    public static class EventManager
    {
        static Dictionary<string, Action<object, string>> handlers = new Dictionary<string, Action<object, string>>();

        public static void Register(string eventName, Action<object, string> handler)
        {
            Action<object, string> existing;
            // For a name not yet seen, existing stays null, and null + handler is just handler.
            handlers.TryGetValue(eventName, out existing);
            // Registering the same handler twice makes it run twice per trigger.
            handlers[eventName] = existing + handler;
        }

        public static void UnRegister(string eventName, Action<object, string> handler)
        {
            Action<object, string> existing;
            if (handlers.TryGetValue(eventName, out existing))
                handlers[eventName] = existing - handler;
        }

        public static void Trigger(object sender, string eventName)
        {
            Action<object, string> handler;
            // An unknown name, or one whose handlers were all removed, does nothing.
            if (handlers.TryGetValue(eventName, out handler) && handler != null)
                handler(sender, eventName);
        }
    }
}
