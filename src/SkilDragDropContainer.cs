using UnityEngine;

/// <summary>
/// Skill slot for one player; highlights itself while it holds a skill.
/// </summary>
public class SkilDragDropContainer : UIDragDropContainer {

  public GameController.playerEnum panelist;
  private PlayerSkillButton attachment;

  private void Start()
  {
  }

  public void replaceAttachment(PlayerSkillButton btn)
  {
    // Grows only on the first attachment, so replacing a held skill does not enlarge the slot
    // again.
    if (attachment == null) {
      UISprite sprite = GetComponent<UISprite>();
      if (panelist == GameController.playerEnum.Blue)
       sprite.color = Color.blue;
      else
       sprite.color = Color.red;
      sprite.SetDimensions(Mathf.RoundToInt(sprite.width * 1.1f), Mathf.RoundToInt(sprite.height * 1.1f));
    }
    this.attachment = btn;
  }

  /// <summary>
  /// Shrinks unconditionally, so calling it on an empty slot shrinks it below its base size. Both
  /// sizes are rounded, so a grow and shrink cycle returns to the same size.
  /// </summary>
  public void removeAttachment()
  {
    this.attachment = null;
    UISprite sprite = GetComponent<UISprite>();
    sprite.color = Color.white;
    sprite.SetDimensions(Mathf.RoundToInt(sprite.width / 1.1f), Mathf.RoundToInt(sprite.height / 1.1f));
  }
}
