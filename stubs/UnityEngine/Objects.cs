// Stand-in for Unity: objects, game objects and components, as far as the game's scripts use them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID()
		{
			return id;
		}

		public static void Destroy(Object obj)
		{
			// Here this takes effect at once. Unity destroys the object only after the current
			// frame's update.
			obj.destroyed = true;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();

		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Activating an object wakes the behaviours that were added while it was inactive.
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (activeInHierarchy)
			{
				Awaken();
			}
		}

		void Awaken()
		{
			foreach (Component c in components.ToArray())
			{
				(c as MonoBehaviour)?.Awaken();
			}
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.Awaken();
				}
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				PlayerLoop.Add(behaviour);
				if (activeInHierarchy)
				{
					behaviour.Awaken();
				}
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return null;
		}

		// The host's way to deliver messages such as OnTriggerEnter: every behaviour with that method gets it.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
			{
				(c as MonoBehaviour)?.Message(methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			// Inactive objects are searched too. Unity returns components found on active objects
			// only.
			T found = GetComponent<T>();
			foreach (Transform child in transform)
			{
				found = found ?? child.GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}
}
