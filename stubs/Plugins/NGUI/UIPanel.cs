// Stand-in for NGUI's UIPanel, UIScrollView, UIDragScrollView and SpringPanel (NGUI is not on this machine).
// Nothing is clipped; a scroll view's content is its own transform, which SpringPanel moves and
// ResetPosition puts back where the scene placed it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;

	public float width
	{
		get { return clipRange.z; }
	}

	public float height
	{
		get { return clipRange.w; }
	}
}

public class UIScrollView : MonoBehaviour
{
	private bool mHasStart;
	private Vector3 mStart;

	void Start()
	{
		Remember();
	}

	private void Remember()
	{
		if (mHasStart) return;
		mStart = transform.localPosition;
		mHasStart = true;
	}

	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStart;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	// Closes a share of the distance each frame (more with a higher strength) and stops within a unit.
	void Update()
	{
		Vector3 d = target - transform.localPosition;
		float t = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		if (strength <= 0f || d.x * d.x + d.y * d.y + d.z * d.z < 1f)
		{
			transform.localPosition = target;
			enabled = false;
		}
		else transform.localPosition = transform.localPosition + d * t;
	}
}
