// Stand-in for the Unity engine's AudioClip and AudioSource: no audio device, a clip "plays" for its length of game time (Unity is not on this machine).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float mLength;

		public AudioClip(string name, float length)
		{
			this.name = name;
			mLength = length;
		}

		public float length
		{
			get { return mLength; }
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		AudioClip mClip;
		bool playing;
		double startTime;   // game time at which playback position 0 was (or would have been)
		float? seek;        // position set by time, used by the next Play

		internal override void CopyEngineState(Component source)
		{
			AudioSource s = (AudioSource)source;
			mClip = s.mClip;
			volume = s.volume;
		}

		// Assigning another clip stops the playing one.
		public AudioClip clip
		{
			get { return mClip; }
			set
			{
				if (value != mClip) Stop();
				mClip = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (playing && (mClip == null || EngineHost.time - startTime >= mClip.length - 1e-6)) playing = false;
				return playing;
			}
		}

		public float time
		{
			get { return isPlaying ? (float)(EngineHost.time - startTime) : seek ?? 0f; }
			set
			{
				seek = value;
				if (isPlaying) startTime = EngineHost.time - value;
			}
		}

		// Starts the clip from the position last set by time (else from the start).
		public void Play()
		{
			if (mClip == null || !enabled || !gameObject.activeInHierarchy) return;
			startTime = EngineHost.time - (seek ?? 0f);
			seek = null;
			playing = true;
		}

		public void Stop()
		{
			playing = false;
			seek = null;
		}

		internal override void OnEngineDisable()
		{
			Stop();
		}
	}
}
