// Stand-in for the Muneris SDK's core (ad, analytics and billing services; not on this machine): keeps the callbacks the game adds.
using System.Collections.Generic;

namespace Muneris
{
	public interface IMunerisCallback
	{
	}

	public static class Muneris
	{
		public static readonly List<IMunerisCallback> Callbacks = new List<IMunerisCallback>();

		public static void AddCallback(IMunerisCallback callback)
		{
			if (!Callbacks.Contains(callback))
				Callbacks.Add(callback);
		}

		// Callbacks of the given kind whose object is still alive (a destroyed MonoBehaviour compares equal to null).
		public static List<T> Find<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (IMunerisCallback callback in Callbacks)
			{
				UnityEngine.Object obj = callback as UnityEngine.Object;
				if (callback is T && (obj is null || obj != null))
					found.Add((T)callback);
			}
			return found;
		}

		public static void Reset()
		{
			Callbacks.Clear();
		}
	}
}

namespace Muneris.AppVersionCheck
{
	public class NewAppVersion
	{
	}

	public interface IAppVersionCheckCallback : IMunerisCallback
	{
		void OnNewVersionAvailable(NewAppVersion newAppVersion);
	}
}
