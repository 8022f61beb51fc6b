// Stand-in for Unity's component shortcut properties (renderer, audio, camera), RequireComponent and Application.targetFrameRate.
using System;

namespace UnityEngine
{
	public partial class Component
	{
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public partial class GameObject
	{
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	/// <summary>Names a component that must sit on the same object.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public static partial class Application
	{
		public static int targetFrameRate = -1;
	}
}
