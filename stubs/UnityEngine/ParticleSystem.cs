// Stand-in for UnityEngine.ParticleSystem: alive for its duration of game time, nothing is drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>Seconds the system lives, counted from the first time it is asked.</summary>
		public float duration = 5f;
		private float startTime = -1f;

		public bool IsAlive()
		{
			if (startTime < 0)
				startTime = Time.time;
			return Time.time - startTime < duration;
		}
	}
}
