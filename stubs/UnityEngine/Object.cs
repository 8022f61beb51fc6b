// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		private string objectName;
		internal bool destroyed;

		/// <summary>A component's name is its GameObject's name, as in Unity.</summary>
		public string name
		{
			get { Component c = this as Component; return c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName; }
			set { Component c = this as Component; if (c != null && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else objectName = value; }
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys the object at the end of the first frame at least t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null))
				Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>Keeps the object's whole hierarchy when another scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			Component c = obj as Component;
			GameObject go = c != null ? c.gameObject : obj as GameObject;
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone((GameObject)original, null, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone((GameObject)original, position, rotation);
		}

		/// <summary>As in Unity, a destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public partial class GameObject : Object
	{
		internal bool activeSelf = true;
		internal bool prefab;
		internal bool keep;
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform transformComponent;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}

		/// <summary>A new object at the root of the loaded scene.</summary>
		public GameObject(string name) : this(name, false) {}

		private GameObject(string name, bool prefab)
		{
			this.name = name;
			this.prefab = prefab;
			transformComponent = new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
			if (!prefab)
				Engine.roots.Add(this);
		}

		/// <summary>
		/// A prefab: an object outside the scene (not found, not updated, no messages) until it is
		/// instantiated. Objects parented under it are part of it.
		/// </summary>
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return transformComponent; } }

		/// <summary>True when this object and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; Engine.Refresh(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveFlags(state);
			Engine.Refresh(this);
		}

		private void SetActiveFlags(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform.children)
				child.gameObject.SetActiveFlags(state);
		}

		/// <summary>An active scene object by name; "A/B" walks children, a leading "/" starts at a root.</summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] path = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject root in Engine.roots)
			{
				GameObject found = Find(root.transform, path, rooted);
				if (found != null)
					return found;
			}
			return null;
		}

		private static GameObject Find(Transform t, string[] path, bool rootOnly)
		{
			if (!t.gameObject.activeSelf)
				return null;
			if (t.gameObject.name == path[0])
			{
				Transform found = path.Length == 1 ? t : t.Find(path[1]);
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			if (!rootOnly)
				foreach (Transform child in t.children)
				{
					GameObject found = Find(child, path, false);
					if (found != null)
						return found;
				}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component; in an active scene object its Awake and OnEnable run at once.</summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour)
				Engine.Refresh((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					result.Add(c);
			return result.ToArray();
		}
	}

	public partial class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public partial class Behaviour : Component
	{
		internal bool enabledFlag = true;

		/// <summary>Turning a MonoBehaviour off or on sends OnDisable or OnEnable, as in Unity.</summary>
		public bool enabled
		{
			get { return enabledFlag; }
			set { enabledFlag = value; if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this); }
		}
	}

	/// <summary>A script: the engine sends it its messages by reflection (see Engine).</summary>
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;
	}

	/// <summary>Position, rotation and scale relative to the parent; the world values follow from the hierarchy.</summary>
	public partial class Transform : Component, System.Collections.IEnumerable
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// As Unity, the world position is kept when the parent changes.
				Vector3 world = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = world;
				rotation = worldRotation;
				Engine.Refresh(gameObject);
			}
		}

		/// <summary>Moves this transform under another (null: to the scene's roots), keeping its local values.</summary>
		internal void SetParent(Transform value)
		{
			if (!ReferenceEquals(parentTransform, null))
				parentTransform.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			parentTransform = value;
			if (!ReferenceEquals(value, null))
				value.children.Add(this);
			else if (!gameObject.prefab)
				Engine.roots.Add(gameObject);
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A child by name, or by a "A/B" path of names.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in current.children)
					if (child.gameObject.name == part)
					{
						found = child;
						break;
					}
				if (found == null)
					return null;
				current = found;
			}
			return current;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 local)
		{
			return position + rotation * Vector3.Scale(lossyScale, local);
		}

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (world - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>Moves in local axes (Unity's default Space.Self).</summary>
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		/// <summary>Rotates about a local axis by an angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
