// Stand-in for UnityEngine.AudioSource and AudioClip: playback state only, nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds of game time the clip plays for.</summary>
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		private bool playing;
		private float startTime;

		/// <summary>True from Play until Stop or until the clip's length has passed.</summary>
		public bool isPlaying
		{
			get { return playing && clip != null && Time.time - startTime < clip.length; }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
