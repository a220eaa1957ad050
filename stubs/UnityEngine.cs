// Stand-in for the Unity engine's object model and frame loop: objects, components, behaviours,
// coroutines, Invoke, delayed Destroy, time, input and the log. Unity itself does not run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Destruction takes effect at once, so the object equals null straight away; Unity
		/// destroys it only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Later(t, () => Engine.Destroy(obj));
		}

		public static Object Instantiate(Object original)
		{
			return original.Clone();
		}

		internal virtual Object Clone()
		{
			// Only GameObject overrides this, so instantiating any other object throws here, while
			// Unity can copy components and assets too.
			throw new NotSupportedException("Instantiate " + GetType().Name);
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			return IsNull(a) && IsNull(b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool inWorld;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inWorld)
		{
			this.name = name;
			this.inWorld = inWorld;
			transform = new Transform(this);
			components.Add(transform);
			if (inWorld)
				Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return inWorld && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// Only Awake runs here; this stub never sends OnEnable or OnDisable, unlike Unity.
			if (activeInHierarchy)
				Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
			{
				if (c is T found && !c.destroyed)
					return found;
			}
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				Engine.AwakeTree(this);
			else
				Engine.coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in components.ToArray())
			{
				var args = value == null ? new object[0] : new object[] { value };
				if (c is MonoBehaviour b && Engine.Call(b, methodName, args))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// The copy gets the same component types, position and scale, but fresh field values, no
		/// rotation and no children; Unity copies the whole hierarchy with its serialized fields.
		/// </summary>
		internal override Object Clone()
		{
			var copy = new GameObject(name + "(Clone)");
			copy.active = false;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (var c in components)
			{
				if (!(c is Transform))
					copy.AddComponent(c.GetType());
			}
			copy.SetActive(active);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	// Positions add up along the parents; rotation and scale do not move children here.
	public class Transform : Component
	{
		Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform(GameObject owner)
		{
			gameObject = owner;
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.position + localPosition; }
			set { localPosition = parentTr == null ? value : value - parentTr.position; }
		}

		// Like Unity, a new parent keeps the world position.
		public Transform parent
		{
			get { return parentTr; }
			set
			{
				var world = position;
				if (parentTr != null)
					parentTr.children.Remove(this);
				parentTr = value;
				if (value != null)
					value.children.Add(this);
				position = world;
				if (gameObject.activeInHierarchy)
					Engine.AwakeTree(gameObject);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// There is no check for an inactive object here; Unity logs an error and does not
			// start the coroutine.
			var co = new Coroutine(this, routine);
			co.Step();
			if (!co.done)
				Engine.coroutines.Add(co);
			return co;
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Later(time, () =>
			{
				if (!destroyed)
					Engine.Call(this, methodName, new object[0]);
			});
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// Runs nested IEnumerators in place; null waits a frame, WaitForSeconds waits its time.
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		double resumeAt;
		Coroutine waitFor;
		internal int lastFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get { return lastFrame != Time.frameCount && Engine.now >= resumeAt && (waitFor == null || waitFor.done); }
		}

		internal void Step()
		{
			lastFrame = Time.frameCount;
			waitFor = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					break;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (current is WaitForSeconds wait)
					resumeAt = Engine.now + wait.seconds;
				else if (current is Coroutine other)
					waitFor = other;
				return;
			}
			done = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// This is simulated seconds added up by Frame, not the wall clock that Unity reads.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.now; } }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKeyDown(KeyCode key)
		{
			// Only Escape is known, and it reads true only during the Frame after PressBack; Unity
			// reads the real key, and every other key here always reads false.
			return key == KeyCode.Escape && Engine.backDown;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// The frame loop that the Unity player runs. The host calls Frame or Run, and passes on the back
	/// key, pause and quit; Reset empties the world for the next test.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<double, Action>> timers = new List<KeyValuePair<double, Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static double now;
		internal static bool backDown;
		static bool backPressed;

		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			now += deltaTime;
			backDown = backPressed;
			backPressed = false;

			foreach (var b in Behaviours())
			{
				if (!b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start", new object[0]);
				}
			}
			foreach (var b in Behaviours())
			{
				if (b.started && !b.destroyed && b.gameObject.activeInHierarchy)
					Call(b, "Update", new object[0]);
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					coroutines.Remove(co);
				else if (co.Ready)
				{
					co.Step();
					if (co.done)
						coroutines.Remove(co);
				}
			}
			foreach (var timer in timers.ToArray())
			{
				if (timer.Key <= now)
				{
					timers.Remove(timer);
					timer.Value();
				}
			}
			backDown = false;
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 0.001);
			for (int i = 0; i < frames; i++)
				Frame(deltaTime);
		}

		public static void PressBack()
		{
			backPressed = true;
		}

		public static void SendPause(bool paused)
		{
			foreach (var b in Behaviours())
				Call(b, "OnApplicationPause", new object[] { paused });
		}

		public static void SendQuit()
		{
			foreach (var b in Behaviours())
				Call(b, "OnApplicationQuit", new object[0]);
		}

		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				Destroy(go);
			coroutines.Clear();
			timers.Clear();
			now = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			backPressed = backDown = false;
			AudioListener.pause = false;
			Social.Active = null;
			Screen.Reset();
		}

		internal static void Later(float seconds, Action action)
		{
			timers.Add(new KeyValuePair<double, Action>(now + seconds, action));
		}

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			obj.destroyed = true;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray())
					Destroy(child.gameObject);
				foreach (var c in go.components)
					c.destroyed = true;
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component c)
				c.gameObject.components.Remove(c);
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", new object[0]);
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (var c in go.components.ToArray())
				Awake(c);
			foreach (var child in go.transform.children.ToArray())
				AwakeTree(child.gameObject);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var c in go.components)
				{
					if (c is MonoBehaviour b)
						list.Add(b);
				}
			}
			return list;
		}

		// Calls a message method by name, public or not, as Unity does; errors are logged.
		internal static bool Call(MonoBehaviour b, string name, object[] args)
		{
			var key = b.GetType().FullName + "." + name + "/" + args.Length;
			if (!methods.TryGetValue(key, out var method))
			{
				for (var t = b.GetType(); t != null && method == null; t = t.BaseType)
				{
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == args.Length)
						{
							method = m;
							break;
						}
					}
				}
				methods[key] = method;
			}
			if (method == null)
				return false;
			try
			{
				method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}
	}
}
