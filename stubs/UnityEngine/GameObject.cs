// Stand-in for Unity's engine (UnityEngine): GameObject, with Find and the messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, isPrefab, keepOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			Host.live.Add(this);
		}

		public Transform transform { get; }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		// In the scene: not destroyed and not under a prefab.
		internal bool inScene => !destroyed && !transform.root.gameObject.isPrefab;
		internal bool running => inScene && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (active != value)
			{
				bool was = running;
				active = value;
				Host.Moved(this, was);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			Component c = Attach(typeof(T));
			// While Host.building is set, Awake is not called here, unlike Unity, which runs Awake
			// inside AddComponent when the object is active.
			if (c is MonoBehaviour b && !Host.building && running)
			{
				Host.Awaken(b);
			}
			return (T)c;
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				Host.behaviours.Add(b);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		// By name, or by path "A/B/C" ("/A/B" from a root); active objects in the scene only.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Host.live)
			{
				if (go.running && Matches(go.transform, path))
				{
					return go;
				}
			}
			return null;
		}

		static bool Matches(Transform t, string[] path)
		{
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (i == 0 && path[0] == "")
				{
					return t is null;
				}
				if (t is null || t.gameObject.name != path[i])
				{
					return false;
				}
				t = t.parent;
			}
			return true;
		}

		public void SendMessage(string methodName) => Message(methodName, Host.NoValue, SendMessageOptions.RequireReceiver, 0);
		public void SendMessage(string methodName, object value) => Message(methodName, value, SendMessageOptions.RequireReceiver, 0);
		public void SendMessage(string methodName, SendMessageOptions options) => Message(methodName, Host.NoValue, options, 0);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Message(methodName, value, options, 0);
		public void BroadcastMessage(string methodName) => Message(methodName, Host.NoValue, SendMessageOptions.RequireReceiver, 1);
		public void BroadcastMessage(string methodName, object value) => Message(methodName, value, SendMessageOptions.RequireReceiver, 1);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Message(methodName, Host.NoValue, options, 1);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => Message(methodName, value, options, 1);
		public void SendMessageUpwards(string methodName) => Message(methodName, Host.NoValue, SendMessageOptions.RequireReceiver, 2);
		public void SendMessageUpwards(string methodName, object value) => Message(methodName, value, SendMessageOptions.RequireReceiver, 2);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => Message(methodName, Host.NoValue, options, 2);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => Message(methodName, value, options, 2);

		// mode 0: this object; 1: it and its active descendants; 2: it and its ancestors.
		void Message(string methodName, object value, SendMessageOptions options, int mode)
		{
			int received = 0;
			if (running)
			{
				if (mode == 1)
				{
					received = Broadcast(methodName, value);
				}
				else
				{
					for (Transform t = transform; t is not null; t = mode == 2 ? t.parent : null)
					{
						received += t.gameObject.Deliver(methodName, value);
					}
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
			}
		}

		int Broadcast(string methodName, object value)
		{
			int received = Deliver(methodName, value);
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.active)
				{
					received += child.gameObject.Broadcast(methodName, value);
				}
			}
			return received;
		}

		int Deliver(string methodName, object value)
		{
			int received = 0;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed && Host.Call(b, methodName, value, out _))
				{
					received++;
				}
			}
			return received;
		}
	}
}
