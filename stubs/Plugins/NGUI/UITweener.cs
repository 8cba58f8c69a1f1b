// Stand-in for NGUI's UITweener and its TweenPosition, TweenScale, TweenAlpha and TweenColor (NGUI is not on
// this machine). Update advances the tween by Time.deltaTime; a Once tween lands exactly on its end value,
// disables itself and then runs onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }
	/// <summary>
	/// There is no Loop style here, which NGUI's UITweener has.
	/// </summary>
	public enum Style { Once, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float mFactor;
	private float mDirection = 1f;

	public void Play()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	public void SetOnFinished(EventDelegate.Callback callback)
	{
		EventDelegate.Set(onFinished, callback);
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	protected void Update()
	{
		// Scaled time is always used. NGUI's tweens ignore the time scale by default, so with
		// Time.timeScale at 0 these stop while NGUI's keep running.
		mFactor += (duration > 0f ? Time.deltaTime / duration : 2f) * mDirection;
		if (style == Style.Once)
		{
			bool ended = mDirection > 0f ? mFactor >= 1f - 1e-5f : mFactor <= 1e-5f;
			if (ended) mFactor = mDirection > 0f ? 1f : 0f;
			Sample(mFactor);
			if (!ended) return;
			enabled = false;
			EventDelegate.Execute(onFinished);
			return;
		}
		if (mFactor > 1f)
		{
			mFactor = Math.Max(0f, 2f - mFactor);
			mDirection = -1f;
		}
		else if (mFactor < 0f)
		{
			mFactor = Math.Min(1f, -mFactor);
			mDirection = 1f;
		}
		Sample(mFactor);
	}

	private void Sample(float f)
	{
		// Smoothstep is used here; NGUI's EaseInOut is f − sin(2πf)/2π, so the values between the
		// ends differ slightly.
		if (method == Method.EaseInOut && f > 0f && f < 1f) f = f * f * (3f - 2f * f);
		OnUpdate(f);
	}

	// f is 0 at the start value and 1 at the end value (exactly, so callers may compare).
	protected abstract void OnUpdate(float f);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.enabled = true;
		return comp;
	}

	protected void EndAtOnce()
	{
		if (duration > 0f) return;
		Sample(1f);
		mFactor = 1f;
		enabled = false;
	}

	protected static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return f <= 0f ? a : (f >= 1f ? b : a + (b - a) * f);
	}

	protected static float Lerp(float a, float b, float f)
	{
		return f <= 0f ? a : (f >= 1f ? b : a + (b - a) * f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f)
	{
		transform.localPosition = Lerp(from, to, f);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.EndAtOnce();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f)
	{
		transform.localScale = Lerp(from, to, f);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.EndAtOnce();
		return comp;
	}
}

// Fades the object's widget (its colour's alpha).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.alpha : 1f;
		comp.to = alpha;
		comp.EndAtOnce();
		return comp;
	}
}

// Tints the object's widget.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		w.color = f <= 0f ? from : (f >= 1f ? to : Color.Lerp(from, to, f));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.color : Color.white;
		comp.to = color;
		comp.EndAtOnce();
		return comp;
	}
}
