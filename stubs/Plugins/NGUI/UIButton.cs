// Stand-in for NGUI's UIButtonColor and UIButton (NGUI is not on this machine). No colours are drawn;
// UIButton's isEnabled switches the object's collider, and OnClick (sent by UICamera.Tap) runs onClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled when the component is enabled and the object's collider (if it has one) is enabled.
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = gameObject.collider;
			return c == null || c.enabled;
		}
		set
		{
			Collider c = gameObject.collider;
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
