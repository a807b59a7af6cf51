// Stand-in for StrangeIoC's strange.extensions.context.api: the keys of the context's own bindings
// and the event dispatched when a context has started.
namespace strange.extensions.context.api
{
    /// <summary>Names of the bindings every context makes for itself.</summary>
    public enum ContextKeys
    {
        /// <summary>The GameObject of the context's ContextView.</summary>
        CONTEXT_VIEW,
        /// <summary>The context's own event dispatcher, the one that runs commands.</summary>
        CONTEXT_DISPATCHER
    }

    public enum ContextEvent
    {
        /// <summary>Dispatched on the context dispatcher once the bindings are mapped.</summary>
        START
    }
}
