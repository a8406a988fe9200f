// Stand-in for Unity's engine (UnityEngine): Object, Component, Behaviour, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		// A destroyed object tests false and equals null.
		public static implicit operator bool(Object o) => !IsNull(o);

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			Host.Doom(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Host.Doom(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.keepOnLoad = true;
		}

		// Copies the object (or the component's object) with its children and components into the scene.
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			// The copy keeps the source's name, where Unity appends "(Clone)" to the name of the
			// new root object.
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, pair.Value, map);
				}
			}
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			Host.Joined(copy);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(from.name);
			go.layer = from.layer;
			go.tag = from.tag;
			go.active = from.activeSelf;
			go.transform.CopyLocal(from.transform, parent);
			map[from] = go;
			map[from.transform] = go.transform;
			foreach (Component c in from.components)
			{
				if (!(c is Transform))
				{
					map[c] = go.Attach(c.GetType());
				}
			}
			foreach (Transform child in from.transform.children)
			{
				CopyTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field not marked NonSerialized is copied, private ones included.
					// Unity's Instantiate carries over only serialized fields (public ones or
					// those marked SerializeField) and leaves the rest at the values a new
					// instance starts with.
					if (!f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		// Objects inside the copied hierarchy become their copies; arrays are copied; anything else is shared.
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value is Object && map.TryGetValue(value, out object copy))
			{
				return copy;
			}
			if (value is Array array)
			{
				var clone = (Array)array.Clone();
				if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < clone.Length; i++)
					{
						clone.SetValue(Remap(clone.GetValue(i), map), i);
					}
				}
				return clone;
			}
			return value;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() => owner.GetComponent<T>();

		public void SendMessage(string methodName) => owner.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => owner.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => owner.BroadcastMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName) => owner.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => owner.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => owner.SendMessageUpwards(methodName, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => owner.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Changing enabled calls nothing here, whereas in Unity it calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}
}
