/*
 * Holds one player's skill with its localized name and description, and fires that skill once when
 * clicked during play. Leaving skill selection removes its drag component, so the skill can no
 * longer be dragged or swapped.
 */
using UnityEngine;

public class PlayerSkillButton : MonoBehaviour {
  public bool skillUsed;
  public GameController.playerEnum player;
  public GameController.PlayerSkill skill;

  public string skillName;
  public string skillDesc;

  private void Awake()
  {
    // add events listener here
    GameController.OnSwitchGameState += onSwitchGameState;

    // for localization
    skillDesc = Localization.Get("SKILL_"+skill.ToString()+"_desc");
    // Both localization keys are built from the skill enum's name.
    skillName = Localization.Get("SKILL_"+skill.ToString()+"_name");
  }

  private void OnDestroy()
  {
    // remove events listener here
    GameController.OnSwitchGameState -= onSwitchGameState;
  }

  private void OnClick()
  {
    // fire the event
    if (GameController.sharedInstance().currentGameState == GameController.GameState.Playing) {
      // Clicks outside Playing are ignored; after firing, the button is disabled and skillUsed
      // set, so each skill fires once.
      BattleController.OnUseSkill(player, skill);
      GetComponent<UIButton>().isEnabled = false;
      skillUsed = true;
      // The mode label is Customize in Custom mode, otherwise the saved level followed by "star".
      MunerisController.sharedInstance().ReportEvent("Battle - Mode ("+ ((DataHelper.CurrentPlayMode=="Custom")?"Customize":""+PlayerPrefs.GetInt("Level", 1)+"star")+")", "Skill Used", skill.ToString());
    }
  }

  private void onSwitchGameState(GameController.GameState prev, GameController.GameState next) {
    if (prev == GameController.GameState.SkillSelection) {
      Destroy(GetComponent<SkillDragDropItem>());
    }
  }
}
