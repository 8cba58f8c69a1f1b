/*
 * Runs one scene or game-state action on an NGUI click, chosen by the button's type field.
 */
using UnityEngine;

public class PlaySceneButton : MonoBehaviour {

  public enum ButtonType
  {
    Pause,
    BackHome,
    Continue,
    PlayAgain,
    PlayNextLevel
  }

  public ButtonType type;
  private void OnClick()
  {
    switch (type) {
      case PlaySceneButton.ButtonType.BackHome:
        AppController.SwitchScene(AppController.SceneType.GamePlay, AppController.SceneType.Home);
        break;
      case PlaySceneButton.ButtonType.Continue:
        GameController.OnGameContinue();
        break;
      case PlaySceneButton.ButtonType.Pause:
        GameController.OnGamePaused();
        break;
      case PlaySceneButton.ButtonType.PlayAgain:
        // Players without the premium package who may choose a play mode get a confirm and premium
        // popup outside Practice. Everyone else restarts directly, and when the mode is fixed the
        // trial flag is cleared first.
        if (!DataHelper.isPremiumPackageUnlock && DataHelper.canChoosePlayMode && DataHelper.CurrentPlayMode != "Practice") {
          PopupDialogController.sharedInstance().showMessagePopup(PopupDialogController.dialogType.PlayConfirm_and_PremiumAd);
        }
        else {
          if (!DataHelper.canChoosePlayMode) {
            DataHelper.isTrialPlay = false;
          }
          AppController.SwitchScene(AppController.SceneType.Any, AppController.SceneType.GamePlay);
        }
        break;
      case PlaySceneButton.ButtonType.PlayNextLevel:
       // Advances only when the next level exists: with Level 3 and 5 practice levels it saves 4
       // and reloads, and on the last level the click does nothing.
       if (GameController.sharedInstance().TotalPracticeLevels >= (PlayerPrefs.GetInt("Level", 1) + 1))
       {
         PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level", 1) + 1);
         AppController.SwitchScene(AppController.SceneType.Any, AppController.SceneType.GamePlay);
       }
       break;
     }
   }
}
