// Stand-in for UnityEngine.Object: the root of engine objects. Keeps the engine's null rules (a
// destroyed object compares equal to null and is false as a bool), Destroy at the end of the frame,
// delayed Destroy, and Instantiate as a deep copy of a GameObject with its components and children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId = 1;

		internal string _name = "";
		internal bool _destroyed;
		internal int _instanceId = s_nextId++;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- destruction ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Scheduler.QueueDestroy(obj, t);
		}

		/// <summary>Marks the object gone; GameObject and Component override it to tear down.</summary>
		internal virtual void DestroyInternal()
		{
			_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Scheduler.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var c in go._components)
				{
					if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled))
						return c;
				}
			}
			return null;
		}

		// ---- instantiation ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original);
		}

		private static Object Clone(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy._destroyed = false;
				copy._instanceId = s_nextId++;
				copy._name = original._name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject cloneGo = CopyTree(sourceGo, map);
			cloneGo._name = sourceGo._name + "(Clone)";
			cloneGo._isAsset = false;
			foreach (var pair in map)
			{
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, pair.Value, map, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			}

			Scheduler.RegisterTree(cloneGo);
			GameObject.RefreshActivation(cloneGo);

			if (original is Component comp)
				return map[comp];
			return cloneGo;
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source._name, source.transform is RectTransform, false);
			go._activeSelf = source._activeSelf;
			go._tag = source._tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			source.transform.CopyLocalTo(go.transform);
			foreach (var c in source._components)
			{
				if (c is Transform)
					continue;
				var copy = (Component)CreateInstance(c.GetType());
				copy._gameObject = go;
				if (c is Behaviour b)
					((Behaviour)copy)._enabled = b._enabled;
				go._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParentInternal(go.transform);
			}
			return go;
		}

		internal static object CreateInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		/// <summary>
		/// Copies the serialized state of a component. For the project's classes: the fields the engine
		/// serializes (public or [SerializeField], not [NonSerialized], not readonly). For stand-in classes:
		/// every field not marked [NonSerialized]. Values copied: primitives, strings, enums, structs,
		/// engine objects (a reference into the copied tree points to the copy), arrays and lists (new
		/// ones, items copied the same way) and [Serializable] classes of the project (new ones). Other
		/// values (delegates, events, dictionaries, services) are not copied: the copy keeps its own.
		/// </summary>
		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> seen)
		{
			for (Type type = src.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour))
					continue;
				CopyDeclaredFields(type, src, dst, map, seen);
			}
		}

		private static void CopyDeclaredFields(Type type, object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> seen)
		{
			bool standIn = type.Assembly == typeof(Object).Assembly;
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized)
					continue;
				if (!standIn && (f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
					continue;
				if (TryCopyValue(f.GetValue(src), map, seen, out object copied))
					f.SetValue(dst, copied);
			}
		}

		private static bool TryCopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> seen, out object copied)
		{
			copied = value;
			if (value == null || value is string)
				return true;
			Type type = value.GetType();
			if (value is Object o)
			{
				if (map.TryGetValue(o, out Object mapped))
					copied = mapped;
				return true;
			}
			if (value is Delegate)
				return false;
			if (type.IsValueType)
				return true;
			if (seen.TryGetValue(value, out object already))
			{
				copied = already;
				return true;
			}
			if (value is Array array)
			{
				if (array.Rank != 1)
					return false;
				var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				seen[value] = newArray;
				for (int i = 0; i < array.Length; i++)
				{
					if (TryCopyValue(array.GetValue(i), map, seen, out object item))
						newArray.SetValue(item, i);
				}
				copied = newArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				seen[value] = list;
				foreach (var item in (IList)value)
				{
					if (TryCopyValue(item, map, seen, out object itemCopy))
						list.Add(itemCopy);
				}
				copied = list;
				return true;
			}
			if (type.IsSerializable && !type.IsAbstract && type.Assembly != typeof(object).Assembly && type.Assembly != typeof(Object).Assembly)
			{
				object instance = CreateInstance(type);
				seen[value] = instance;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					CopyDeclaredFields(t, value, instance, map, seen);
				copied = instance;
				return true;
			}
			return false;
		}
	}
}
