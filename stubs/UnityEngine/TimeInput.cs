// Stand-in for the Unity engine's Time, Input, KeyCode, Screen and Random (Unity is not on this machine).
namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return (float)EngineHost.time; }
		}

		public static float deltaTime
		{
			get { return EngineHost.FrameTime; }
		}
	}

	public enum KeyCode
	{
		Escape, S
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.keysDown.Contains(key);
		}
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1024; }
		}

		public static int height
		{
			get { return 768; }
		}
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// The maximum is excluded.
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		// The maximum is included.
		public static float Range(float min, float max)
		{
			double u = rng.Next(0, (1 << 24) + 1) / (double)(1 << 24);
			return (float)(min + u * (max - min));
		}
	}
}
