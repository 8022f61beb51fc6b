// Stand-in for the Unity player loop: scenes, frames, MonoBehaviour messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of what a coroutine may yield; a yielded YieldInstruction resumes at the end of the frame.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// The frame loop the player drives. Scenes are methods registered by name (index 0 first) that
	/// create the scene's objects; messages wait until such a method returns, as a loaded scene's do.
	/// </summary>
	public static class Engine
	{
		private class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
			public bool endOfFrame;
		}

		private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		private static int hold;
		private static int levelToLoad = -1;
		internal static int loadedLevel = -1;
		internal static bool quitRequested;

		/// <summary>Seconds of unscaled time one frame takes.</summary>
		public static float frameStep = 1f / 30f;

		/// <summary>True once Application.Quit has taken effect (OnApplicationQuit sent).</summary>
		public static bool hasQuit { get; private set; }

		internal static string loadedLevelName { get { return loadedLevel < 0 ? null : scenes[loadedLevel].Key; } }

		/// <summary>Forgets all scenes and objects (without messages), the time and the input: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				MarkDestroyed(root);
			scenes.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			hold = 0;
			levelToLoad = loadedLevel = -1;
			quitRequested = hasQuit = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
		}

		/// <summary>Registers a scene under the next build index.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static void RequestLoad(int index)
		{
			if (index >= 0 && index < scenes.Count)
				levelToLoad = index;
			else
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}

		internal static void RequestLoad(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index >= 0)
				levelToLoad = index;
			else
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>Replaces the scene now: the objects not kept are destroyed, the scene's method builds the new ones, then they wake.</summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject root in roots.ToArray())
				if (!root.keep)
					DestroyNow(root);
			loadedLevel = index;
			hold++;
			try { scenes[index].Value(); }
			catch (Exception e) { Debug.LogError(e); }
			finally { hold--; }
			foreach (GameObject root in roots.ToArray())
				Refresh(root);
		}

		/// <summary>
		/// One frame: Start for behaviours not started yet, Update, coroutines, LateUpdate, end-of-frame
		/// coroutines, due destroys, a requested scene load, a requested quit.
		/// </summary>
		public static void Frame()
		{
			WWW.AwaitAnswers(frameStep);
			Time.Advance(frameStep);
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.on && !b.started)
				{
					b.started = true;
					Send(b, "Start", null);
				}
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.on && b.started)
					Send(b, "Update", null);
			RunCoroutines(false);
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.on && b.started)
					Send(b, "LateUpdate", null);
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			if (levelToLoad >= 0)
			{
				int index = levelToLoad;
				levelToLoad = -1;
				LoadScene(index);
			}
			if (quitRequested && !hasQuit)
			{
				hasQuit = true;
				Broadcast("OnApplicationQuit", null);
			}
			Input.EndFrame();
		}

		/// <summary>Sends a message with an optional argument to every behaviour of the active scene objects.</summary>
		public static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour b in Behaviours(false))
				Send(b, message, value);
		}

		/// <summary>The behaviours of the active scene objects; only the enabled ones if asked.</summary>
		private static List<MonoBehaviour> Behaviours(bool enabledOnly)
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject root in roots.ToArray())
				Collect(root.transform, enabledOnly, result);
			return result;
		}

		private static void Collect(Transform t, bool enabledOnly, List<MonoBehaviour> result)
		{
			if (!t.gameObject.activeSelf)
				return;
			foreach (Component c in t.gameObject.components)
				if (c is MonoBehaviour && (!enabledOnly || ((MonoBehaviour)c).on))
					result.Add((MonoBehaviour)c);
			foreach (Transform child in t.children)
				Collect(child, enabledOnly, result);
		}

		/// <summary>
		/// Calls the named method (public or not, with or without the value) if the behaviour has one;
		/// an IEnumerator result runs as a coroutine. An exception is logged and the caller goes on.
		/// </summary>
		internal static bool Send(MonoBehaviour b, string message, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null)
				return false;
			try
			{
				IEnumerator routine = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
				if (routine != null)
					Step(new Coroutine { owner = b, routine = routine });
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						m => m.Name == name && m.GetParameters().Length <= 1);
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Runs a coroutine to its next yield: null waits for the next frame, a YieldInstruction for the end of this one.</summary>
		private static void Step(Coroutine c)
		{
			coroutines.Remove(c);
			try
			{
				if (!c.routine.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return;
			}
			c.endOfFrame = c.routine.Current is YieldInstruction;
			c.frame = c.endOfFrame ? Time.frameCount : Time.frameCount + 1;
			coroutines.Add(c);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
					coroutines.Remove(c);
				else if (c.endOfFrame == endOfFrame && c.frame <= Time.frameCount)
					Step(c);
		}

		/// <summary>
		/// Brings the behaviours under an object up to date with its state: Awake once its scene object
		/// is first active, OnEnable when it becomes active and enabled, OnDisable when it stops being so.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour)
					Refresh((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (hold > 0)
				return;
			if (!b.awoken && Live(b))
			{
				b.awoken = true;
				Send(b, "Awake", null);
			}
			if (!b.on && Live(b) && b.enabledFlag)
			{
				b.on = true;
				Send(b, "OnEnable", null);
			}
			else if (b.on && !(Live(b) && b.enabledFlag))
			{
				b.on = false;
				Send(b, "OnDisable", null);
			}
		}

		private static bool Live(MonoBehaviour b)
		{
			GameObject root = b.transform.root.gameObject;
			return !b.destroyed && !root.prefab && !root.destroyed && b.gameObject.activeInHierarchy;
		}

		/// <summary>Destroys now: OnDisable, then the object leaves its parent and the scene.</summary>
		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			MonoBehaviour b = obj as MonoBehaviour;
			if (go != null)
			{
				go.activeSelf = false;
				Refresh(go);
				go.transform.SetParent(null);
				roots.Remove(go);
				MarkDestroyed(go);
			}
			else if (b != null)
			{
				b.enabledFlag = false;
				Refresh(b);
			}
			if (obj is Component)
				((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		private static void MarkDestroyed(GameObject go)
		{
			roots.Remove(go);
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		/// <summary>
		/// Instantiate: copies the object's tree and its components' fields (lists and arrays copied), with
		/// references into the original tree pointed at the copy; then the copy wakes.
		/// </summary>
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			hold++;
			GameObject copy;
			try
			{
				copy = CopyTree(original, map);
				copy.name = original.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				if (position.HasValue)
				{
					copy.transform.position = position.Value;
					copy.transform.rotation = rotation;
				}
			}
			finally { hold--; }
			Refresh(copy);
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = original.activeSelf;
			copy.tag = original.tag;
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components)
				if (!(c is Transform))
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
			return copy;
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(to, Map(f.GetValue(from), map));
		}

		private static object Map(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(Map(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(Map(item, map));
				return list;
			}
			return value;
		}
	}
}
