// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour (core only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
				go.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
		}

		public static Object Instantiate(Object original)
		{
			return original;
		}
	}

	public class GameObject : Object
	{
		internal bool destroyed;
		private readonly List<Component> components = new List<Component>();

		public GameObject() : this("New Game Object") {}

		public GameObject(string name)
		{
			this.name = name;
		}

		public GameObject gameObject { get { return this; } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
