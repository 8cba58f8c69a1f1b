// Stand-in for the Muneris SDK's Unity bridge (not on this machine): a hidden object kept across scenes that delivers
// the SDK's answers a frame after the request.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.Unity
{
	public class MunerisRunner : MonoBehaviour
	{
		static MunerisRunner instance;
		static readonly List<KeyValuePair<float, Action>> pending = new List<KeyValuePair<float, Action>>();

		public static void Later(Action answer)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("MunerisRunner");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MunerisRunner>();
			}
			pending.Add(new KeyValuePair<float, Action>(Time.time, answer));
		}

		public static void Clear()
		{
			pending.Clear();
		}

		void Update()
		{
			// Only answers queued before this frame began.
			List<Action> due = new List<Action>();
			for (int i = 0; i < pending.Count; i++)
				if (pending[i].Key < Time.time)
				{
					due.Add(pending[i].Value);
					pending.RemoveAt(i--);
				}
			foreach (Action answer in due)
				answer();
		}
	}
}
