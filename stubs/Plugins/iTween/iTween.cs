// Stand-in for the iTween animation plug-in (not on this machine): MoveTo, ScaleTo and ScaleFrom add a component
// on the target that moves or scales it over `time` after `delay`, then sends `oncomplete` by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInQuint,
		easeOutSine,
		easeOutExpo,
		easeInOutExpo
	}

	enum Kind { Move, Scale, ScaleFrom }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	EaseType ease;
	bool local, begun, done;
	Vector3 from, to;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable();
		// An odd last argument is dropped here; iTween's Hash logs an error and returns null
		// instead.
		for (int i = 0; i + 1 < pairs.Length; i += 2)
			table[pairs[i]] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time), Kind.Scale);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ScaleFrom);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null)
			return;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		// Only time, delay, islocal, easetype, position or scale, x/y/z and the oncomplete keys
		// are read. iTween's speed, looptype, onstart and onupdate are ignored here.
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
		object e = args["easetype"];
		tween.ease = e is EaseType ? (EaseType)e : e is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)e) : EaseType.easeOutExpo;
		if (tween.delay <= 0f)
			tween.Begin();
	}

	// Start values are taken when the tween begins (after its delay); a newer tween of the same kind on the object replaces a running one.
	void Begin()
	{
		begun = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.begun && !other.done && (other.kind == Kind.Move) == (kind == Kind.Move))
			{
				other.done = true;
				Destroy(other);
			}
		if (kind == Kind.Move)
		{
			from = local ? transform.localPosition : transform.position;
			to = from;
			object p = args["position"];
			if (p is Transform)
				to = local ? ((Transform)p).localPosition : ((Transform)p).position;
			else if (p is Vector3)
				to = (Vector3)p;
		}
		else
		{
			from = transform.localScale;
			to = from;
			object s = args["scale"];
			if (s is Transform)
				to = ((Transform)s).localScale;
			else if (s is Vector3)
				to = (Vector3)s;
		}
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) to.z = Convert.ToSingle(args["z"]);
		if (kind == Kind.ScaleFrom)
		{
			Vector3 swap = from;
			from = to;
			to = swap;
			transform.localScale = from;
		}
	}

	void Update()
	{
		if (done)
			return;
		if (args == null)
		{
			done = true;
			Destroy(this);
			return;
		}
		elapsed += Time.deltaTime;
		if (!begun)
		{
			if (elapsed < delay)
				return;
			Begin();
		}
		float t = time <= 0f ? 1f : Math.Clamp((elapsed - delay) / time, 0f, 1f);
		Apply(from + (to - from) * Ease(ease, t));
		if (t < 1f)
			return;
		done = true;
		Destroy(this);
		string message = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(message))
			return;
		GameObject receiver = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		if (receiver == null)
			return;
		if (args["oncompleteparams"] != null)
			receiver.SendMessage(message, args["oncompleteparams"]);
		else
			receiver.SendMessage(message);
	}

	void Apply(Vector3 value)
	{
		if (kind != Kind.Move)
			transform.localScale = value;
		else if (local)
			transform.localPosition = value;
		else
			transform.position = value;
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Pow(1f - t, 3);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(2f - 2f * t, 3) / 2f;
			case EaseType.easeInQuart: return Pow(t, 4);
			case EaseType.easeOutQuart: return 1f - Pow(1f - t, 4);
			case EaseType.easeInQuint: return Pow(t, 5);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, 10 - 20 * t)) / 2f;
			default: return t;
		}
	}

	static float Pow(float v, int n)
	{
		return (float)Math.Pow(v, n);
	}
}
