// Stand-in for UnityEngine.Time: game time advanced by the player's fixed frame step.
namespace UnityEngine
{
	public static partial class Time
	{
		/// <summary>How fast game time runs against the frame step (0 stops it).</summary>
		public static float timeScale = 1f;

		public static float deltaTime { get; private set; }

		/// <summary>The frame step is fixed, so the smoothed step is the step itself.</summary>
		public static float smoothDeltaTime { get { return deltaTime; } }

		public static float time { get; private set; }

		internal static int frameCount;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = 0f;
			frameCount = 0;
		}
	}
}
