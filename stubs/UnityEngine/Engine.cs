// Stand-in for Unity's player loop: the public loop control used by the host and the tests
// (UnityEngine.StandIn.Engine) and the scheduler behind it (messages, coroutines, Invoke, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
	/// <summary>Drives the simulated frame loop.</summary>
	public static class Engine
	{
		private static string s_dataFolder = ".run";
		private static string s_resourcesFolder = Path.Combine(System.AppContext.BaseDirectory, "Resources");

		/// <summary>Every Debug.Log* line and logged exception, in order.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Folder of the PlayerPrefs file and of Application.persistentDataPath.</summary>
		public static string DataFolder
		{
			get { return s_dataFolder; }
			set
			{
				s_dataFolder = value;
				PlayerPrefs.Unload();
			}
		}

		/// <summary>Folder Resources.Load reads from.</summary>
		public static string ResourcesFolder
		{
			get { return s_resourcesFolder; }
			set
			{
				s_resourcesFolder = value;
				Resources.ClearCache();
			}
		}

		/// <summary>
		/// Folder that stands in for the web (null: offline): WWW answers &lt;folder&gt;/&lt;host&gt;/&lt;path&gt;,
		/// and the Remote Config fetch reads &lt;folder&gt;/remote_config.json.
		/// </summary>
		public static string WebFolder { get; set; }

		/// <summary>Simulated seconds per frame.</summary>
		public static float FrameTime { get; } = 0.02f;

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Scheduler.Frame();
		}

		/// <summary>Runs frames for the given simulated seconds (stops early after Application.Quit), then saves PlayerPrefs.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Scheduler.QuitRequested; i++)
				Step();
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object without messages, sets time to 0, reloads PlayerPrefs and clears the log.</summary>
		public static void Reset()
		{
			Scheduler.Reset();
			Time.Reset();
			PlayerPrefs.Unload();
			Resources.ClearCache();
			InputState.Clear();
			Log.Clear();
			Resetting?.Invoke();
		}

		/// <summary>For other stand-ins: called by Reset to clear their static state.</summary>
		internal static event Action Resetting;
	}

	/// <summary>Input a test may set; the Input class reads it. Empty by default: no touch, mouse or key.</summary>
	public static class InputState
	{
		public static readonly List<Touch> Touches = new List<Touch>();
		public static Vector3 MousePosition;
		/// <summary>Mouse buttons held down.</summary>
		public static readonly HashSet<int> MouseButtons = new HashSet<int>();
		/// <summary>Mouse buttons pressed this frame (cleared at the end of each frame).</summary>
		public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();
		/// <summary>Mouse buttons released this frame (cleared at the end of each frame).</summary>
		public static readonly HashSet<int> MouseButtonsUp = new HashSet<int>();
		/// <summary>Keys pressed this frame (cleared at the end of each frame).</summary>
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

		public static void Clear()
		{
			Touches.Clear();
			MousePosition = new Vector3(0f, 0f, 0f);
			MouseButtons.Clear();
			MouseButtonsDown.Clear();
			MouseButtonsUp.Clear();
			KeysDown.Clear();
		}

		internal static void EndFrame()
		{
			MouseButtonsDown.Clear();
			MouseButtonsUp.Clear();
			KeysDown.Clear();
		}
	}

	/// <summary>The loop's bookkeeping: live GameObjects, coroutines, Invoke calls and queued destroys.</summary>
	internal static partial class Scheduler
	{
		private const double Epsilon = 1e-5;

		private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		private static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static bool QuitRequested;

		private class PendingInvoke
		{
			public MonoBehaviour Owner;
			public string Name;
			public double At;
		}

		private class PendingDestroy
		{
			public Object Target;
			public double At;
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			s_gameObjects.Add(go);
		}

		internal static void RegisterTree(GameObject go)
		{
			s_gameObjects.Add(go);
			foreach (var child in go.transform._children)
				RegisterTree(child.gameObject);
		}

		internal static GameObject[] AllGameObjects()
		{
			return s_gameObjects.ToArray();
		}

		// ---- messages ----

		/// <summary>
		/// Finds a method by name on the most-derived class declaring it (any access), taking
		/// paramCount parameters (-1: none, or one when none is found).
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			if (s_methods.TryGetValue(key, out MethodInfo cached))
				return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int count = m.GetParameters().Length;
					if (paramCount >= 0 ? count == paramCount : count == 0)
					{
						found = m;
						break;
					}
					if (paramCount < 0 && count == 1 && found == null)
						found = m;
				}
				if (found != null)
					break;
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a method; an exception is logged and null returned.</summary>
		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void SendMessage(MonoBehaviour mb, string name, params object[] args)
		{
			var method = FindMethod(mb.GetType(), name, args.Length);
			if (method == null)
				return;
			object result = Invoke(mb, method, args.Length == 0 ? null : args);
			if (result is IEnumerator routine && name == "Start")
				StartCoroutine(mb, routine);
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb._destroyed && mb._enabled && mb._gameObject._activeState && !mb._gameObject._destroyed;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in s_gameObjects.ToArray())
			{
				if (!go._activeState)
					continue;
				foreach (var c in go._components)
				{
					if (c is MonoBehaviour mb)
						list.Add(mb);
				}
			}
			return list;
		}

		private static void Broadcast(string name)
		{
			foreach (var mb in Behaviours())
			{
				if (mb._started && Runs(mb))
					SendMessage(mb, name);
			}
		}

		// ---- the frame ----

		internal static void Frame()
		{
			Time.Advance(Engine.FrameTime);

			// Behaviours made during this pass start with the next frame.
			foreach (var mb in Behaviours())
			{
				if (!mb._started && mb._awoken && Runs(mb))
				{
					mb._started = true;
					SendMessage(mb, "Start");
				}
			}

			SendMouseEvents();
			Broadcast("FixedUpdate");
			Broadcast("Update");
			RunInvokes();
			ResumeCoroutines(false);
			Broadcast("LateUpdate");
			ResumeCoroutines(true);
			RunDestroys();
			InputState.EndFrame();
		}

		/// <summary>OnMouseDown for a press a test set in InputState (MouseEvents.cs).</summary>
		static partial void SendMouseEvents();

		private static void RunInvokes()
		{
			foreach (var inv in s_invokes.ToArray())
			{
				if (Time.s_time + Epsilon < inv.At || !s_invokes.Contains(inv))
					continue;
				s_invokes.Remove(inv);
				if (inv.Owner._destroyed)
					continue;
				var method = FindMethod(inv.Owner.GetType(), inv.Name, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Name + " couldn't be called.");
					continue;
				}
				Invoke(inv.Owner, method, null);
			}
		}

		/// <summary>Destroys what is due, including what OnDestroy messages queue meanwhile.</summary>
		private static void RunDestroys()
		{
			for (int round = 0; round < 10; round++)
			{
				var due = s_destroys.FindAll(d => Time.s_time + Epsilon >= d.At);
				if (due.Count == 0)
					return;
				foreach (var d in due)
				{
					s_destroys.Remove(d);
					if (!d.Target._destroyed)
						d.Target.DestroyInternal();
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float delay)
		{
			s_invokes.Add(new PendingInvoke { Owner = owner, Name = name, At = Time.s_time + delay });
		}

		private static void CancelInvoke(MonoBehaviour owner)
		{
			s_invokes.RemoveAll(i => i.Owner == (object)owner);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _routine = routine };
			co._stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which = null)
		{
			foreach (var co in s_coroutines.ToArray())
			{
				if (co._owner == (object)owner && (which == null || which(co)))
					Finish(co);
			}
		}

		private static void Finish(Coroutine co)
		{
			co._done = true;
			s_coroutines.Remove(co);
		}

		/// <summary>Runs a coroutine until it yields something to wait for, or ends.</summary>
		private static void Advance(Coroutine co)
		{
			while (!co._done)
			{
				IEnumerator top = co._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co._done)
					return;
				if (!moved)
				{
					co._stack.Pop();
					if (co._stack.Count == 0)
					{
						Finish(co);
						foreach (var waiting in s_coroutines.ToArray())
						{
							if (waiting._waitingFor == co && !waiting._done)
								Advance(waiting);
						}
						return;
					}
					continue;
				}
				object yielded = top.Current;
				co._yieldFrame = Time.s_frameCount;
				co._waitingFor = yielded;
				if (yielded is WaitForSeconds wait)
				{
					co._resumeAt = Time.s_time + wait._seconds;
					return;
				}
				if (yielded is Coroutine inner && inner._done)
					continue;
				if (yielded is CustomYieldInstruction || yielded is YieldInstruction || yielded == null)
					return;
				if (yielded is IEnumerator nested)
				{
					co._waitingFor = null;
					co._stack.Push(nested);
					continue;
				}
				co._waitingFor = null;
				return;
			}
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var co in s_coroutines.ToArray())
			{
				if (co._done)
					continue;
				if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				object w = co._waitingFor;
				bool resume;
				if (endOfFrame)
				{
					resume = w is WaitForEndOfFrame;
				}
				else if (w is WaitForEndOfFrame || co._yieldFrame == Time.s_frameCount)
				{
					resume = false;
				}
				else if (w is WaitForSeconds)
				{
					resume = Time.s_time + Epsilon >= co._resumeAt;
				}
				else if (w is Coroutine inner)
				{
					resume = inner._done;
				}
				else if (w is CustomYieldInstruction custom)
				{
					try
					{
						resume = !custom.keepWaiting;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						Finish(co);
						continue;
					}
				}
				else
				{
					resume = true;
				}
				if (resume)
					Advance(co);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroys.Add(new PendingDestroy { Target = obj, At = Time.s_time + delay });
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go._destroyed)
				return;
			var all = new List<GameObject>();
			Collect(go, all);
			foreach (var g in all)
			{
				foreach (var c in g._components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb._destroyed)
						SendGoodbye(mb);
				}
			}
			if (go.transform._parent != null)
				go.transform._parent._children.Remove(go.transform);
			go.transform._parent = null;
			foreach (var g in all)
			{
				g._destroyed = true;
				g._activeState = false;
				foreach (var c in g._components)
				{
					c._destroyed = true;
					if (c is MonoBehaviour mb)
						Forget(mb);
				}
				s_gameObjects.Remove(g);
			}
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform._children.ToArray())
				Collect(child.gameObject, all);
		}

		private static void SendGoodbye(MonoBehaviour mb)
		{
			if (mb._enabledState)
			{
				mb._enabledState = false;
				SendMessage(mb, "OnDisable");
			}
			if (mb._awoken)
				SendMessage(mb, "OnDestroy");
		}

		private static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			CancelInvoke(mb);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c._destroyed)
				return;
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (c is MonoBehaviour mb)
				SendGoodbye(mb);
			c._destroyed = true;
			c._gameObject?._components.Remove(c);
			if (c is MonoBehaviour m)
				Forget(m);
		}

		internal static void Reset()
		{
			foreach (var go in s_gameObjects)
			{
				go._destroyed = true;
				go._activeState = false;
				foreach (var c in go._components)
					c._destroyed = true;
			}
			s_gameObjects.Clear();
			foreach (var co in s_coroutines)
				co._done = true;
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			QuitRequested = false;
		}
	}
}
