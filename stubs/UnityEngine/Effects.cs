// Stand-in for the Unity engine's ParticleSystem, Animator, Collider/BoxCollider, SpriteRenderer, Sprite, Font and Material (no renderer here: placeholders) (Unity is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	// Plays for its duration when its object wakes (becomes active) or on Play.
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		double startTime = double.NegativeInfinity;

		internal override void CopyEngineState(Component source)
		{
			duration = ((ParticleSystem)source).duration;
		}

		internal override void OnEngineEnable()
		{
			Play();
		}

		internal override void OnEngineDisable()
		{
			Stop();
		}

		public bool isPlaying
		{
			get { return EngineHost.time < startTime + duration - 1e-6; }
		}

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		public void Play()
		{
			startTime = EngineHost.time;
		}

		public void Stop()
		{
			startTime = double.NegativeInfinity;
		}
	}

	// Keeps its bools; timed events stand in for the animation clips' events.
	public class Animator : Behaviour
	{
		class TimedEvent
		{
			public float seconds;
			public string function;
			public string argument;
			public bool fired;
		}

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly List<TimedEvent> events = new List<TimedEvent>();
		double activatedAt;

		internal override void CopyEngineState(Component source)
		{
			Animator s = (Animator)source;
			foreach (KeyValuePair<string, bool> b in s.bools) bools[b.Key] = b.Value;
			foreach (TimedEvent e in s.events) AddEvent(e.seconds, e.function, e.argument);
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		// Sent by SendMessage once the object has been active that long since it was last activated.
		public void AddEvent(float seconds, string function, string argument = null)
		{
			events.Add(new TimedEvent { seconds = seconds, function = function, argument = argument });
		}

		internal override void OnEngineEnable()
		{
			activatedAt = EngineHost.time;
			foreach (TimedEvent e in events) e.fired = false;
		}

		internal void Tick()
		{
			if (!live) return;
			foreach (TimedEvent e in events.ToArray())
			{
				if (e.fired || EngineHost.time - activatedAt < e.seconds - 1e-6) continue;
				e.fired = true;
				gameObject.SendMessage(e.function, e.argument);
				if (!live) return;
			}
		}
	}

	public class Collider : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		internal override void CopyEngineState(Component source)
		{
			mEnabled = ((Collider)source).mEnabled;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override void CopyEngineState(Component source)
		{
			base.CopyEngineState(source);
			size = ((BoxCollider)source).size;
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;

		internal override void CopyEngineState(Component source)
		{
			sprite = ((SpriteRenderer)source).sprite;
		}
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
	}
}
