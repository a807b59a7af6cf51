// Stand-in for StrangeIoC's command extension (strange.extensions.command.impl): event keys bound to
// commands, and EventCommand. At each dispatch of a key on the context dispatcher, each bound command
// type runs in the listed order as a new, injected instance.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.impl
{
    public class CommandBinder
    {
        private readonly Dictionary<object, CommandBinding> _bindings = new Dictionary<object, CommandBinding>();
        private readonly InjectionBinder _injectionBinder;

        internal CommandBinder(InjectionBinder injectionBinder)
        {
            _injectionBinder = injectionBinder;
        }

        /// <summary>Binding the same key again adds to its existing binding.</summary>
        public CommandBinding Bind(object key)
        {
            CommandBinding binding;
            if (!_bindings.TryGetValue(key, out binding))
            {
                binding = new CommandBinding();
                _bindings[key] = binding;
            }
            return binding;
        }

        /// <summary>Runs the commands bound to the key; a Once() binding is dropped first.</summary>
        internal void ReactTo(object key, IEvent payload)
        {
            CommandBinding binding;
            if (!_bindings.TryGetValue(key, out binding))
            {
                return;
            }
            if (binding.IsOnce)
            {
                _bindings.Remove(key);
            }
            var extras = new Dictionary<Type, object> { { typeof(IEvent), payload } };
            foreach (Type commandType in binding.Commands.ToArray())
            {
                var command = (EventCommand)Activator.CreateInstance(commandType);
                _injectionBinder.Inject(command, extras);
                command.Execute();
            }
        }
    }

    public class CommandBinding
    {
        internal readonly List<Type> Commands = new List<Type>();

        internal bool IsOnce { get; private set; }

        public CommandBinding To<T>() where T : EventCommand
        {
            Commands.Add(typeof(T));
            return this;
        }

        /// <summary>The binding is dropped after its first dispatch.</summary>
        public CommandBinding Once()
        {
            IsOnce = true;
            return this;
        }
    }

    public abstract class EventCommand
    {
        /// <summary>The context dispatcher.</summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        public abstract void Execute();

        /// <summary>Nothing to hold here: a command waiting for a callback is kept alive by it.</summary>
        public void Retain()
        {
        }

        public void Release()
        {
        }
    }
}
