// Stand-in for StrangeIoC's injection binder (strange.extensions.injector): maps an interface to a
// class (ToSingleton: one lazily made instance) and fills the public [Inject] properties of the
// objects the context makes or registers, the objects it makes included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder
    {
        private readonly Dictionary<Tuple<Type, object>, InjectionBinding> _bindings = new Dictionary<Tuple<Type, object>, InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            var binding = new InjectionBinding(typeof(T));
            _bindings[Tuple.Create(typeof(T), (object)null)] = binding;
            return binding;
        }

        /// <summary>Binds one fixed value under a type and an optional name.</summary>
        internal void BindValue(Type type, object name, object value)
        {
            _bindings[Tuple.Create(type, name)] = new InjectionBinding(type) { Value = value };
        }

        /// <summary>Binds a type to a maker called at every injection.</summary>
        internal void BindFactory(Type type, Func<object> factory)
        {
            _bindings[Tuple.Create(type, (object)null)] = new InjectionBinding(type) { Factory = factory };
        }

        /// <summary>
        /// Fills every public [Inject] property of the target. Unnamed properties whose type is a key
        /// of <paramref name="extras"/> get that value (the view of a mediator, the event of a
        /// command). An unbound property throws, as the library does.
        /// </summary>
        internal void Inject(object target, Dictionary<Type, object> extras = null)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<Inject>(true);
                if (attribute == null)
                {
                    continue;
                }
                object value;
                if (attribute.name == null && extras != null && extras.TryGetValue(property.PropertyType, out value))
                {
                    property.SetValue(target, value);
                    continue;
                }
                InjectionBinding binding;
                if (!_bindings.TryGetValue(Tuple.Create(property.PropertyType, attribute.name), out binding))
                {
                    throw new InvalidOperationException("Injection: no binding for " + property.PropertyType.Name
                        + (attribute.name != null ? " named " + attribute.name : string.Empty)
                        + " (property " + property.Name + " of " + target.GetType().FullName + ")");
                }
                property.SetValue(target, binding.GetInstance(this));
            }
        }
    }

    public class InjectionBinding
    {
        private Type _concrete;
        private bool _isSingleton;
        private object _singleton;

        internal InjectionBinding(Type bound)
        {
            _concrete = bound;
        }

        internal object Value { get; set; }

        internal Func<object> Factory { get; set; }

        public InjectionBinding To<T>()
        {
            _concrete = typeof(T);
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            _isSingleton = true;
            return this;
        }

        internal object GetInstance(InjectionBinder binder)
        {
            if (Value != null)
            {
                return Value;
            }
            if (Factory != null)
            {
                return Factory();
            }
            if (_isSingleton && _singleton != null)
            {
                return _singleton;
            }
            object instance = Activator.CreateInstance(_concrete);
            if (_isSingleton)
            {
                // Stored before its own injection, so singletons may inject each other.
                _singleton = instance;
            }
            binder.Inject(instance);
            return instance;
        }
    }
}
