// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.impl: the event dispatcher.
// A context's dispatcher runs the commands bound to a key first, then the listeners in the order
// they were added; a view's own dispatcher has listeners only.
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();
        private readonly CommandBinder _commandBinder;

        public EventDispatcher()
        {
        }

        /// <summary>A dispatcher that also runs the commands the binder holds for each key.</summary>
        internal EventDispatcher(CommandBinder commandBinder)
        {
            _commandBinder = commandBinder;
        }

        public void AddListener(object evt, EventCallback callback)
        {
            Add(evt, callback);
        }

        public void AddListener(object evt, EmptyCallback callback)
        {
            Add(evt, callback);
        }

        public void RemoveListener(object evt, EventCallback callback)
        {
            Remove(evt, callback);
        }

        public void RemoveListener(object evt, EmptyCallback callback)
        {
            Remove(evt, callback);
        }

        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }

        /// <summary>
        /// Listeners are taken as they are when the dispatch starts: one removed meanwhile is
        /// skipped, one added meanwhile is not called.
        /// </summary>
        public void Dispatch(object eventType, object data)
        {
            IEvent payload = new TmEvent(eventType, data);
            if (_commandBinder != null)
            {
                _commandBinder.ReactTo(eventType, payload);
            }

            List<Delegate> listeners;
            if (!_listeners.TryGetValue(eventType, out listeners))
            {
                return;
            }
            foreach (Delegate listener in listeners.ToArray())
            {
                if (!listeners.Contains(listener))
                {
                    continue;
                }
                var withEvent = listener as EventCallback;
                if (withEvent != null)
                {
                    withEvent(payload);
                }
                else
                {
                    ((EmptyCallback)listener)();
                }
            }
        }

        private void Add(object evt, Delegate callback)
        {
            List<Delegate> listeners;
            if (!_listeners.TryGetValue(evt, out listeners))
            {
                listeners = new List<Delegate>();
                _listeners[evt] = listeners;
            }
            if (!listeners.Contains(callback))
            {
                listeners.Add(callback);
            }
        }

        private void Remove(object evt, Delegate callback)
        {
            List<Delegate> listeners;
            if (_listeners.TryGetValue(evt, out listeners))
            {
                listeners.Remove(callback);
            }
        }
    }

    /// <summary>The event handed to listeners and commands.</summary>
    public class TmEvent : IEvent
    {
        public TmEvent(object type, object data)
        {
            this.type = type;
            this.data = data;
        }

        public object type { get; }

        public object data { get; }
    }
}
