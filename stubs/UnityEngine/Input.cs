// Stand-in for UnityEngine.Input and KeyCode: mouse, keys and acceleration as the player's commands set them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		DownArrow = 274
	}

	/// <summary>
	/// What the player holds down now against the end of the last frame: "Down" and "Up" are true in the
	/// first frame after a change, as in Unity.
	/// </summary>
	public static partial class Input
	{
		private static readonly bool[] mouse = new bool[3], mouseBefore = new bool[3];
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

		/// <summary>In screen pixels from the bottom left; set by the player.</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>The device's acceleration; set by the player.</summary>
		public static Vector3 acceleration { get; set; }

		public static bool GetMouseButtonDown(int button) { return mouse[button] && !mouseBefore[button]; }

		public static bool GetMouseButtonUp(int button) { return !mouse[button] && mouseBefore[button]; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }

		/// <summary>The player presses or releases a mouse button.</summary>
		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }

		/// <summary>The player presses or releases a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		internal static void EndFrame()
		{
			mouse.CopyTo(mouseBefore, 0);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}

		internal static void Reset()
		{
			System.Array.Clear(mouse, 0, 3);
			EndFrame();
			keys.Clear();
			keysBefore.Clear();
			mousePosition = acceleration = Vector3.zero;
		}
	}
}
