// Stand-in for Unity's engine (UnityEngine): the host's handle on it, with scenes, the frame loop and the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal int frame;
		}

		internal static readonly object NoValue = new object();
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		internal static bool building;
		internal static int frame;
		internal static double clock;
		static Vector3? press;
		static string load;

		public static string sceneName { get; private set; }

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// At once: clears the scene but for DontDestroyOnLoad objects, builds the new one, then wakes it.
		public static void LoadScene(string name)
		{
			// Unity's SceneManager.LoadScene finishes the load in the following frame, but here
			// the old scene is gone and the new one is built and awake before this call returns.
			if (!scenes.TryGetValue(name, out Action build))
			{
				throw new ArgumentException("No scene registered as " + name);
			}
			foreach (GameObject go in live.ToArray())
			{
				if (go.transform.parent is null && !go.isPrefab && !go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Sweep();
			sceneName = name;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			for (int i = 0; i < live.Count; i++)
			{
				Wake(live[i], false);
			}
		}

		internal static void RequestLoad(string name)
		{
			if (scenes.ContainsKey(name))
			{
				load = name;
			}
			else
			{
				Console.Error.WriteLine("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		// A root object kept out of the scene, for Instantiate.
		public static GameObject MakePrefab(string name)
		{
			return new GameObject(name) { isPrefab = true };
		}

		public static void Press(Vector3 screenPosition)
		{
			press = screenPosition;
		}

		public static List<GameObject> Objects()
		{
			return live.FindAll(go => go.inScene);
		}

		public static void Reset()
		{
			foreach (GameObject go in live.ToArray())
			{
				if (go.transform.parent is null)
				{
					DestroyNow(go);
				}
			}
			Sweep();
			doomed.Clear();
			coroutines.Clear();
			invokes.Clear();
			building = false;
			frame = 0;
			clock = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			press = null;
			load = null;
			sceneName = null;
			Input.pressFrame = -1;
			Input.mousePosition = Vector3.zero;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
			AudioListener.volume = 1;
			PlayerPrefs.Forget();
			Random.Reseed(0);
		}

		public static void RunFrame()
		{
			// Game time advances a fixed 1/60 s per frame, scaled by timeScale, where Unity uses
			// real elapsed time. Physics takes one step of that same length instead of Unity's
			// fixed-interval steps. This loop calls no FixedUpdate or LateUpdate, both of which
			// Unity runs each frame.
			frame++;
			Time.deltaTime = 1f / 60 * Time.timeScale;
			clock += Time.deltaTime;
			if (press.HasValue)
			{
				Input.mousePosition = press.Value;
				Input.pressFrame = frame;
				press = null;
			}
			if (Time.deltaTime > 0)
			{
				Physics.Step(Time.deltaTime);
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					if (Call(b, "Start", NoValue, out object result) && result is IEnumerator routine)
					{
						StartCoroutine(b, routine);
					}
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && Runs(b))
				{
					Call(b, "Update", NoValue, out _);
				}
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.wait is Coroutine inner ? inner.done : c.frame < frame && (!(c.wait is WaitForSeconds) || clock >= c.due - 1e-6)))
				{
					Step(c);
				}
			}
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.frame < frame && clock >= i.due - 1e-6)
				{
					invokes.Remove(i);
					if (!i.owner.destroyed && !Call(i.owner, i.method, NoValue, out _))
					{
						Console.Error.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					}
				}
			}
			foreach (Object o in doomed.ToArray())
			{
				Destroy(o);
			}
			doomed.Clear();
			Sweep();
			if (load != null)
			{
				string name = load;
				load = null;
				LoadScene(name);
			}
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.running;

		internal static void Awaken(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake", NoValue, out _);
		}

		// Awake on every component of the object (and, if asked, its children) that is running and not awake yet.
		static void Wake(GameObject go, bool children)
		{
			if (!go.running)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.awoken && !b.destroyed && go.running)
				{
					Awaken(b);
				}
			}
			if (children)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					Wake(child.gameObject, true);
				}
			}
		}

		// An object made by Instantiate has joined the scene.
		internal static void Joined(GameObject go)
		{
			if (!building)
			{
				Wake(go, true);
			}
		}

		// After SetActive or a new parent: wake what came to run, stop the coroutines of what stopped.
		internal static void Moved(GameObject go, bool was)
		{
			bool now = go.running;
			if (was && !now)
			{
				StopTree(go.transform);
			}
			else if (!was && now && !building)
			{
				Wake(go, true);
			}
		}

		static void StopTree(Transform t)
		{
			foreach (Component c in t.gameObject.components)
			{
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b);
				}
			}
			foreach (Transform child in t.children)
			{
				StopTree(child);
			}
		}

		internal static void Doom(Object o)
		{
			if (o is not null)
			{
				doomed.Add(o);
			}
		}

		static void Destroy(Object o)
		{
			if (o is GameObject go)
			{
				DestroyNow(go);
			}
			else if (o is Transform)
			{
				Console.Error.WriteLine("Can't destroy Transform component of '" + o.name + "'.");
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b);
				}
			}
			else
			{
				o.destroyed = true;
			}
		}

		// The object with its children and components; the lists are swept afterwards.
		static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b);
				}
			}
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
		}

		static void Sweep()
		{
			live.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.running)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (ReferenceEquals(c.owner, owner))
				{
					End(c);
				}
			}
		}

		// Runs the coroutine to its next yield; a yielded coroutine that has ended already does not hold it.
		static void Step(Coroutine c)
		{
			while (true)
			{
				bool more;
				try
				{
					more = c.routine.MoveNext();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					more = false;
				}
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					End(c);
					return;
				}
				c.wait = c.routine.Current;
				c.frame = frame;
				if (c.wait is WaitForSeconds w)
				{
					c.due = clock + w.seconds;
				}
				if (!(c.wait is Coroutine inner && inner.done))
				{
					return;
				}
			}
		}

		// Ended or stopped: whoever waits on it goes on at once.
		static void End(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (Coroutine waiting in coroutines.ToArray())
			{
				if (waiting.wait == c && !waiting.done)
				{
					Step(waiting);
				}
			}
		}

		// Calls the named method of the behaviour (any access, declared on its class or a base) that takes the value,
		// or takes nothing; false when there is none. Exceptions are printed, as Unity logs them.
		internal static bool Call(MonoBehaviour b, string name, object value, out object result)
		{
			result = null;
			Type valueType = value == NoValue ? null : value?.GetType() ?? typeof(void);
			if (!methods.TryGetValue((b.GetType(), name, valueType), out MethodInfo method))
			{
				method = Find(b.GetType(), name, valueType);
				methods[(b.GetType(), name, valueType)] = method;
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				result = method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
			return true;
		}

		// valueType: null for no value, void for null.
		static MethodInfo Find(Type type, string name, Type valueType)
		{
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
					{
						none = m;
					}
					else if (ps.Length == 1 && valueType != null && (valueType == typeof(void) ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(valueType)))
					{
						return m;
					}
				}
				if (none != null)
				{
					return none;
				}
			}
			return null;
		}
	}
}
