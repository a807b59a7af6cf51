// Stand-in for StrangeIoC's context (strange.extensions.context.impl): MVCSContext and ContextView.
// The context starts inside its constructor: its own bindings (CONTEXT_VIEW, CONTEXT_DISPATCHER, a new
// dispatcher for every other IEventDispatcher), mapBindings(), the views that waited for a context,
// then ContextEvent.START on the context dispatcher.
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext
    {
        private static MVCSContext _firstContext;
        private static readonly List<EventView> _waitingViews = new List<EventView>();
        private readonly MonoBehaviour _contextView;

        static MVCSContext()
        {
            UnityEngine.StandIn.Engine.Resetting += () =>
            {
                _firstContext = null;
                _waitingViews.Clear();
            };
        }

        public MVCSContext(MonoBehaviour view)
        {
            _contextView = view;
            if (firstContext == null)
            {
                _firstContext = this;
            }

            injectionBinder = new InjectionBinder();
            mediationBinder = new MediationBinder();
            commandBinder = new CommandBinder(injectionBinder);
            dispatcher = new EventDispatcher(commandBinder);
            injectionBinder.BindValue(typeof(GameObject), ContextKeys.CONTEXT_VIEW, view.gameObject);
            injectionBinder.BindValue(typeof(IEventDispatcher), ContextKeys.CONTEXT_DISPATCHER, dispatcher);
            injectionBinder.BindFactory(typeof(IEventDispatcher), () => new EventDispatcher());

            mapBindings();

            EventView[] waiting = _waitingViews.ToArray();
            _waitingViews.Clear();
            foreach (EventView waitingView in waiting)
            {
                if (waitingView != null)
                {
                    RegisterView(waitingView);
                }
            }

            dispatcher.Dispatch(ContextEvent.START);
        }

        /// <summary>
        /// The first context made whose context view still exists; views with no context parent
        /// register with it.
        /// </summary>
        public static MVCSContext firstContext
        {
            get { return _firstContext != null && _firstContext._contextView != null ? _firstContext : null; }
        }

        /// <summary>The context dispatcher: commands bound to a key run before its listeners.</summary>
        public IEventDispatcher dispatcher { get; private set; }

        protected InjectionBinder injectionBinder { get; private set; }

        protected MediationBinder mediationBinder { get; private set; }

        protected CommandBinder commandBinder { get; private set; }

        protected virtual void mapBindings()
        {
        }

        /// <summary>Registers the view with the given context, else the first context, else keeps it
        /// until a context is made.</summary>
        internal static void RegisterOrWait(EventView view, MVCSContext context)
        {
            context = context ?? firstContext;
            if (context != null)
            {
                context.RegisterView(view);
            }
            else if (!_waitingViews.Contains(view))
            {
                _waitingViews.Add(view);
            }
        }

        internal void RegisterView(EventView view)
        {
            if (view.RegisteredContext != null)
            {
                return;
            }
            view.RegisteredContext = this;
            injectionBinder.Inject(view);
            foreach (EventView child in view.GetComponentsInChildren<EventView>(true))
            {
                if (child != view)
                {
                    RegisterView(child);
                }
            }

            var extras = new Dictionary<Type, object> { { view.GetType(), view } };
            foreach (Type mediatorType in mediationBinder.MediatorsFor(view.GetType()))
            {
                var mediator = (EventMediator)view.gameObject.AddComponent(mediatorType);
                view.Mediators.Add(mediator);
                injectionBinder.Inject(mediator, extras);
                mediator.OnRegister();
            }
        }

        internal void RemoveView(EventView view)
        {
            foreach (EventMediator mediator in view.Mediators)
            {
                mediator.OnRemove();
            }
            view.Mediators.Clear();
        }
    }

    /// <summary>The scene object holding a context; has no Start of its own (subclasses make the
    /// context in theirs).</summary>
    public class ContextView : MonoBehaviour
    {
        [field: NonSerialized]
        public MVCSContext context { get; set; }
    }
}
