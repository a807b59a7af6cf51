// Stand-in for StrangeIoC's mediation extension (strange.extensions.mediation.impl): EventView,
// EventMediator and the binder pairing a view type with its mediators. A view registers with its
// context at Awake (when a parent ContextView has a context) or else at Start (the parent's context, or
// the first context made); registering injects the view and its unregistered child views, adds each
// mediator bound to the view's exact type to its GameObject, injects it and calls OnRegister.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class MediationBinder
    {
        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();

        public MediationBinding Bind<T>()
        {
            MediationBinding binding;
            if (!_bindings.TryGetValue(typeof(T), out binding))
            {
                binding = new MediationBinding();
                _bindings[typeof(T)] = binding;
            }
            return binding;
        }

        internal IEnumerable<Type> MediatorsFor(Type viewType)
        {
            MediationBinding binding;
            return _bindings.TryGetValue(viewType, out binding) ? binding.Mediators : (IEnumerable<Type>)new Type[0];
        }
    }

    public class MediationBinding
    {
        internal readonly List<Type> Mediators = new List<Type>();

        public MediationBinding To<T>() where T : EventMediator
        {
            Mediators.Add(typeof(T));
            return this;
        }
    }

    /// <summary>A view with its own local dispatcher, heard by its mediator.</summary>
    public class EventView : MonoBehaviour
    {
        // Not copied by Instantiate, as Unity's serializer would not copy them: a copy registers anew.
        [Inject]
        [field: NonSerialized]
        public IEventDispatcher dispatcher { get; set; }

        [field: NonSerialized]
        internal MVCSContext RegisteredContext { get; set; }

        [field: NonSerialized]
        internal List<EventMediator> Mediators { get; } = new List<EventMediator>();

        protected virtual void Awake()
        {
            MVCSContext context = FindContext();
            if (context != null)
            {
                context.RegisterView(this);
            }
        }

        protected virtual void Start()
        {
            if (RegisteredContext == null)
            {
                MVCSContext.RegisterOrWait(this, FindContext());
            }
        }

        protected virtual void OnDestroy()
        {
            if (RegisteredContext != null)
            {
                RegisteredContext.RemoveView(this);
            }
        }

        private MVCSContext FindContext()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                var contextView = current.GetComponent<ContextView>();
                if (contextView != null && contextView.context != null)
                {
                    return contextView.context;
                }
            }
            return null;
        }
    }

    public class EventMediator : MonoBehaviour
    {
        /// <summary>The context dispatcher.</summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        [field: NonSerialized]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>Called once the mediator is injected with its view.</summary>
        public virtual void OnRegister()
        {
        }

        /// <summary>Called when the view is destroyed.</summary>
        public virtual void OnRemove()
        {
        }
    }
}
