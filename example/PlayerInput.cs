// The player's input commands: press or tap a control, touch, drag, key, type, slide, tilt.
using System;
using System.Globalization;
using UnityEngine;

namespace Petogotchi.Example
{
	/// <summary>
	/// Objects are named by name or by the end of their path ("GUI/ButtonFeed"; "/GUI" starts at a
	/// root); only active scene objects are found. Screen points are pixels from the bottom left.
	/// </summary>
	public partial class Player
	{
		/// <summary>Frames a drag takes to move from the object to the target.</summary>
		private const int DragSteps = 6;

		private void AddInputCommands()
		{
			Commands.Add("press", Press);
			Commands.Add("tap", Press);
			Commands.Add("touch", Touch);
			Commands.Add("drag", Drag);
			Commands.Add("key", Key);
			Commands.Add("type", TypeText);
			Commands.Add("slide", Slide);
			Commands.Add("tilt", Tilt);
		}

		/// <summary>"press|tap &lt;method|name|path&gt;" fires a control; "tap &lt;list&gt; &lt;row&gt; [child]" the item in that row of a UIScrollList (or its child control).</summary>
		private void Press(string[] a)
		{
			AutoSpriteControlBase control = null;
			if (a.Length > 2)
			{
				UIScrollList list = Find<UIScrollList>(a[1]);
				int row = int.Parse(a[2]);
				if (list != null && row >= 0 && row < list.Count)
					control = list.GetItem(row);
				if (control != null && a.Length > 3)
					control = control.transform.FindChild(a[3]) == null ? null : control.transform.FindChild(a[3]).GetComponent<AutoSpriteControlBase>();
			}
			else
			{
				foreach (AutoSpriteControlBase c in UnityEngine.Object.FindObjectsOfType(typeof(AutoSpriteControlBase)))
					if (control == null && c.methodToInvoke == a[1])
						control = c;
				control = control ?? Find<AutoSpriteControlBase>(a[1]);
			}
			if (control == null)
			{
				NotFound(string.Join(" ", a, 1, a.Length - 1));
				return;
			}
			Console.WriteLine("[player] " + a[0] + " " + PathOf(control.transform));
			control.Press();
		}

		/// <summary>"touch &lt;x&gt; &lt;y&gt; [seconds]" or "touch &lt;object&gt; [seconds]": the mouse button held there that long (a frame at least), then released.</summary>
		private void Touch(string[] a)
		{
			float x, y;
			Vector3 point;
			int next = 2;
			if (a.Length > 2 && TryNumber(a[1], out x) && TryNumber(a[2], out y))
			{
				point = new Vector3(x, y, 0);
				next = 3;
			}
			else
			{
				Transform target = Find<Transform>(a[1]);
				if (target == null || Camera.main == null)
				{
					NotFound(target == null ? a[1] : "main camera");
					return;
				}
				point = Camera.main.WorldToScreenPoint(target.position);
			}
			float seconds = a.Length > next ? Number(a[next]) : 0;
			Console.WriteLine("[player] touch " + point.x.ToString(CultureInfo.InvariantCulture) + "," + point.y.ToString(CultureInfo.InvariantCulture) + " for " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
			Input.mousePosition = point;
			Input.SetMouseButton(0, true);
			Wait(Math.Max(seconds, Engine.frameStep));
			Input.SetMouseButton(0, false);
			Engine.Frame();
		}

		/// <summary>
		/// "drag &lt;object&gt; &lt;target&gt; [seconds]": mouse down on the object, moves to the target over a few
		/// frames, holds there the seconds, then up; an EZGUI control is dragged along (DragTo, over the
		/// target once there) and dropped.
		/// </summary>
		private void Drag(string[] a)
		{
			Transform from = Find<Transform>(a[1]), to = Find<Transform>(a[2]);
			Camera camera = Camera.main;
			if (from == null || to == null || camera == null)
			{
				NotFound(from == null ? a[1] : to == null ? a[2] : "main camera");
				return;
			}
			int hold = a.Length > 3 ? (int)Math.Ceiling(Number(a[3]) / Engine.frameStep - 1e-3) : 0;
			AutoSpriteControlBase control = from.GetComponent<AutoSpriteControlBase>();
			Vector3 start = from.position, end = to.position;
			Console.WriteLine("[player] drag " + PathOf(from) + " onto " + PathOf(to));
			Input.mousePosition = camera.WorldToScreenPoint(start);
			Input.SetMouseButton(0, true);
			Engine.Frame();
			for (int i = 1; i <= DragSteps + hold; i++)
			{
				Vector3 world = Vector3.Lerp(start, end, i / (float)DragSteps);
				Input.mousePosition = camera.WorldToScreenPoint(world);
				if (control != null)
					control.DragTo(world, i >= DragSteps ? to.gameObject : null);
				Engine.Frame();
			}
			if (control != null)
				control.Drop();
			Input.SetMouseButton(0, false);
			Engine.Frame();
		}

		/// <summary>"key &lt;KeyCode&gt;": down in one frame, up in the next.</summary>
		private void Key(string[] a)
		{
			KeyCode key;
			if (!Enum.TryParse(a[1], out key))
			{
				NotFound("key " + a[1]);
				return;
			}
			Console.WriteLine("[player] key " + key);
			Input.SetKey(key, true);
			Engine.Frame();
			Input.SetKey(key, false);
			Engine.Frame();
		}

		/// <summary>"type &lt;field&gt; &lt;text&gt;": types the text into a UITextField, then commits it.</summary>
		private void TypeText(string[] a)
		{
			UITextField field = Find<UITextField>(a[1]);
			if (field == null)
			{
				NotFound(a[1]);
				return;
			}
			field.Type(string.Join(" ", a, 2, a.Length - 2));
			Console.WriteLine("[player] type into " + PathOf(field.transform) + ": " + field.Content);
			field.Commit();
		}

		/// <summary>"slide &lt;slider&gt; &lt;value 0..1&gt;" (the slider's name may hold spaces).</summary>
		private void Slide(string[] a)
		{
			string name = string.Join(" ", a, 1, a.Length - 2);
			UISlider slider = Find<UISlider>(name);
			if (slider == null)
			{
				NotFound(name);
				return;
			}
			Console.WriteLine("[player] slide " + PathOf(slider.transform) + " to " + a[a.Length - 1]);
			slider.Value = Number(a[a.Length - 1]);
		}

		/// <summary>"tilt &lt;x&gt; &lt;y&gt;": the device's acceleration.</summary>
		private void Tilt(string[] a)
		{
			Input.acceleration = new Vector3(Number(a[1]), Number(a[2]), 0);
			Console.WriteLine("[player] tilt " + a[1] + " " + a[2]);
		}

		/// <summary>The first component of that type on an active scene object whose path is, or ends with, the name.</summary>
		private static T Find<T>(string name) where T : Component
		{
			foreach (T c in UnityEngine.Object.FindObjectsOfType(typeof(T)))
			{
				string path = "/" + PathOf(c.transform);
				if (path == name || path.EndsWith("/" + name))
					return c;
			}
			return null;
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
		}

		private static void NotFound(string what)
		{
			Console.WriteLine("[player] not found: " + what);
		}

		private static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		private static bool TryNumber(string s, out float value)
		{
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
	}
}
