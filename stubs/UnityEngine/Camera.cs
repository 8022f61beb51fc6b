// Stand-in for UnityEngine.Camera, Screen and SleepTimeout: a plain orthographic view, no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The screen in pixels; the player sets its size.</summary>
	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>Looks along +z; orthographicSize is half the screen height in world units.</summary>
	public class Camera : Behaviour
	{
		private static readonly List<Camera> all = new List<Camera>();

		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		public Camera()
		{
			all.Add(this);
		}

		/// <summary>The first enabled camera of an active, living object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => !ReferenceEquals(c.gameObject, null) && !c.gameObject);
				foreach (Camera c in all)
					if (c.gameObject && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
				eye.y + (position.y - Screen.height / 2f) / PixelsPerUnit, eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3((position.x - eye.x) * PixelsPerUnit + Screen.width / 2f,
				(position.y - eye.y) * PixelsPerUnit + Screen.height / 2f, position.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
		}

		/// <summary>There is nothing to draw: sends OnPostRender to the camera object's behaviours,
		/// running a coroutine form to its end at once.</summary>
		public void Render()
		{
			foreach (Component c in gameObject.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo m = c.GetType().GetMethod("OnPostRender", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m == null || !((MonoBehaviour)c).enabled)
					continue;
				try
				{
					IEnumerator routine = m.Invoke(c, null) as IEnumerator;
					while (routine != null && routine.MoveNext())
					{
					}
				}
				catch (Exception e)
				{
					Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
				}
			}
		}
	}
}
