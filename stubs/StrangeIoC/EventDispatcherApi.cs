// Stand-in for StrangeIoC's strange.extensions.dispatcher.eventdispatcher.api: the event a listener
// or command receives, the dispatcher interface and the two listener shapes.
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);

    public delegate void EmptyCallback();

    public interface IEvent
    {
        /// <summary>The key the event was dispatched with.</summary>
        object type { get; }

        /// <summary>The data given to Dispatch, or null.</summary>
        object data { get; }
    }

    /// <summary>
    /// Keys are any object compared with Equals; dispatch is synchronous.
    /// </summary>
    public interface IEventDispatcher
    {
        void AddListener(object evt, EventCallback callback);

        void AddListener(object evt, EmptyCallback callback);

        void RemoveListener(object evt, EventCallback callback);

        void RemoveListener(object evt, EmptyCallback callback);

        void Dispatch(object eventType);

        void Dispatch(object eventType, object data);
    }
}
