/*
 * Drag behavior for a skill during selection. A free item can be clicked to enlarge it and show
 * its description, or dropped on its own player's SkilDragDropContainer to fill that slot. A
 * slotted item is no longer draggable and goes back to its original parent when clicked. Dropping
 * onto an occupied slot sends the previous item back and makes it draggable again. Every change
 * refreshes that player's skill selection view.
 */
using UnityEngine;

public class SkillDragDropItem : UIDragDropItem
{
  /// <summary>
  /// False while the item sits in a slot; drag starts are then ignored and a click removes the item
  /// instead of toggling its description.
  /// </summary>
  protected bool m_draggable;
  public bool isShowDescription{ get; set; }
  public GameObject skillDescriptionObject;

  public UILabel skillNameLabel;
  public UILabel skillDescLabel;

  protected override void Start()
  {
    base.Start();
    m_draggable = true;
    isShowDescription = false;
  }

  protected override void OnDragDropStart()
  {
    if (!m_draggable) return;

    SoundController.sharedInstance().PlaySFX("skillDrag_click");
    Debug.Log("ONDRAGDROP START");
    base.OnDragDropStart();
  }

  /// <summary>
  /// Any drag movement hides the description and eases the item back to unit scale.
  /// </summary>
  protected override void OnDragDropMove(Vector3 delta)
  {
    isShowDescription = false;

    // update data view
    if (GetComponent<PlayerSkillButton>().player == GameController.playerEnum.Blue) {
      GameController.sharedInstance().blueSkillSelection.updateView();
    } else {
      GameController.sharedInstance().redSkillSelection.updateView();
    }

    showSkillDescription(isShowDescription);

    iTween.ScaleTo(gameObject, Vector3.one, 0.5f);
    base.OnDragDropMove(delta);
  }

  protected override void OnDragDropRelease(GameObject surface)
  {
    // Only an item that is not a drag clone gets placed; a clone is destroyed instead.
    if (!this.cloneOnDrag)
    {
      // Clears the touch id so this drag no longer tracks the pointer.
      mTouchID = int.MinValue;

      if (mCollider != null) mCollider.enabled = true;

      SkilDragDropContainer container = surface ? NGUITools.FindInParents<SkilDragDropContainer>(surface) : null;
      // A container for the other player is treated like a drop on empty space and sends the item
      // back to its original parent.
      if (container != null && container.panelist == this.gameObject.GetComponent<PlayerSkillButton>().player) {
        if (container.GetComponentInChildren<SkillDragDropItem>() == null) {
          mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
          m_draggable = false;
        }
        else {
          mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
          SkillDragDropItem prevSkillDDI = container.GetComponentInChildren<SkillDragDropItem>();
          // The displaced item goes back to its own mParent at local zero and can be dragged
          // again.
          prevSkillDDI.transform.parent = prevSkillDDI.mParent;
          prevSkillDDI.transform.localPosition = Vector3.zero;
          prevSkillDDI.m_draggable = true;

          m_draggable = false;
        }

        SoundController.sharedInstance().PlaySFX("skillDrag_snap");

        // replaceAttachment tints and enlarges the slot only when it was empty, so a swap does not
        // grow it twice.
        container.replaceAttachment(container.GetComponentInChildren<PlayerSkillButton>());

        // update data view
        if (GetComponent<PlayerSkillButton>().player == GameController.playerEnum.Blue) {
          GameController.sharedInstance().blueSkillSelection.updateView();
        } else {
          GameController.sharedInstance().redSkillSelection.updateView();
        }
      }
      else {
        mTrans.parent = mParent;
        SoundController.sharedInstance().PlaySFX("skillDrag_cancel");
      }

      if (mDragScrollView != null) mDragScrollView.enabled = true;
      NGUITools.MarkParentAsChanged(gameObject);

      // A zero-time ScaleTo plus a direct assignment leave the item at unit scale wherever it
      // landed.
      transform.localPosition = Vector3.zero;
      iTween.ScaleTo(gameObject, Vector3.one, 0f);
      transform.localScale = Vector3.one;
    }
    else NGUITools.Destroy(gameObject);
  }


  public void OnClick()
  {
    if (m_draggable)
    {
      // Clicks alternate between showing the description at 1.2 scale and hiding it at unit scale.
      if (!isShowDescription) {
        if (GetComponent<PlayerSkillButton>().player == GameController.playerEnum.Blue) {
          GameController.sharedInstance().blueSkillSelection.updateView();
        } else {
          GameController.sharedInstance().redSkillSelection.updateView();
        }
        isShowDescription = true;
        iTween.ScaleTo(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
      }
      else {
        iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 0.5f);
        isShowDescription = false;
      }
      SoundController.sharedInstance().PlaySFX("skillDrag_click");

      showSkillDescription(isShowDescription);
    }
    else
    {
      SoundController.sharedInstance().PlaySFX("skillDrag_cancel");

      // Expects the current parent to carry the slot's container; removing the attachment whitens
      // and shrinks the slot before the item returns home.
      mTrans.parent.GetComponent<SkilDragDropContainer>().removeAttachment();

      mTrans.parent = mParent;
      transform.localPosition = Vector3.zero;

      m_draggable = true;

      if (GetComponent<PlayerSkillButton>().player == GameController.playerEnum.Blue) {
        GameController.sharedInstance().blueSkillSelection.updateView();
      } else {
        GameController.sharedInstance().redSkillSelection.updateView();
      }
    }
  }

  public void setDraggable(bool isDraggable)
  {
    m_draggable = isDraggable;
  }

  public bool getDraggable()
  {
    return m_draggable;
  }

  /// <summary>
  /// Also sets isShowDescription so the flag matches the labels; false shows the generic localized
  /// prompt.
  /// </summary>
  public void showSkillDescription(bool isShow)
  {
    isShowDescription = isShow;
    if (isShow) {
      skillNameLabel.text = gameObject.GetComponent<PlayerSkillButton>().skillName;
      skillDescLabel.text = gameObject.GetComponent<PlayerSkillButton>().skillDesc;
    }
    else {
      skillNameLabel.text = Localization.Get("ChooseYourSkill");
      skillDescLabel.text = Localization.Get("ChooseSkillNotice");
    }
  }

}
