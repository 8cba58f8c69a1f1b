// Stand-in for NGUI's UIDragDropItem and UIDragDropContainer (NGUI is not on this machine). A drag is
// OnDragDropStart, OnDragDropMove, OnDragDropRelease(surface), driven by UICamera.Drag; the release
// drops the item into the container found on the surface or its parents, else sends it home.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	// The touch id of the host's single pointer.
	private const int PointerID = -1;

	public bool cloneOnDrag;
	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIDragScrollView mDragScrollView;
	protected int mTouchID = int.MinValue;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = gameObject.collider;
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	// Only an item that has started and is not being dragged can be dragged; the drag goes on only
	// if OnDragDropStart took the pointer (mTouchID).
	internal bool SimulateDrag(GameObject surface)
	{
		if (mTrans == null || !enabled || mTouchID != int.MinValue) return false;
		OnDragDropStart();
		if (mTouchID != PointerID) return false;
		OnDragDropMove(surface != null ? surface.transform.position - mTrans.position : Vector3.zero);
		OnDragDropRelease(surface);
		return true;
	}

	protected virtual void OnDragDropStart()
	{
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (mCollider != null) mCollider.enabled = false;
		mTouchID = PointerID;
		mParent = mTrans.parent;
		NGUITools.MarkParentAsChanged(gameObject);
	}

	protected virtual void OnDragDropMove(Vector3 delta)
	{
		mTrans.localPosition = mTrans.localPosition + delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
		mTouchID = int.MinValue;
		if (mCollider != null) mCollider.enabled = true;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null) mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
		else mTrans.parent = mParent;
		mTrans.localPosition = Vector3.zero;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		NGUITools.MarkParentAsChanged(gameObject);
	}
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
