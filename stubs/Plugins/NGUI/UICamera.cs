// Stand-in for NGUI's UICamera (NGUI is not on this machine). There is no screen or pointer: the host
// taps and drags objects by name through Tap and Drag.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Sends OnClick to go when it is active in the hierarchy, its collider (if any) is enabled and its
	// UIButton (if any) is enabled; returns whether it was sent.
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.collider;
		if (c != null && !c.enabled) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;
		go.SendMessage("OnClick");
		return true;
	}

	// Drags item's UIDragDropItem onto target (start, move, release); returns false when item has none,
	// is inactive, or the item refuses the drag.
	public static bool Drag(GameObject item, GameObject target)
	{
		if (item == null || !item.activeInHierarchy) return false;
		UIDragDropItem ddi = item.GetComponent<UIDragDropItem>();
		return ddi != null && ddi.SimulateDrag(target);
	}
}
