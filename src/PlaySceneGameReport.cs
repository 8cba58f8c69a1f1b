/*
 * Holds the winner from the game-win event and shows an end-of-game report. showReport activates
 * the panel, shows the winner's sprite, fills the correct and wrong counts for both sides from
 * BattleController's profiles, and then clears the stored winner.
 */
using UnityEngine;

public class PlaySceneGameReport : MonoBehaviour {
    public GameController.playerEnum winner;

    public UILabel label_red_correct;
    public UILabel label_blue_correct;
    public UILabel label_red_wrong;
    public UILabel label_blue_wrong;

    public UISprite sprite_blue_win;
    public UISprite sprite_red_win;

	void Awake () {
        GameController.OnGameWin += EndGame;
        gameObject.SetActive(false);
	}

    void OnDestroy () {
        GameController.OnGameWin -= EndGame;
    }

    public void showReport () {
        gameObject.SetActive(true);
        Debug.Log("Show End game report");

        // None and Both fall through to the blue sprite, so only a Red winner shows the red one.
        switch(winner) {
            case GameController.playerEnum.None:
            case GameController.playerEnum.Blue:
            case GameController.playerEnum.Both:
                sprite_blue_win.gameObject.SetActive(true);
                sprite_red_win.gameObject.SetActive(false);

                break;
            case GameController.playerEnum.Red:
                sprite_blue_win.gameObject.SetActive(false);
                sprite_red_win.gameObject.SetActive(true);
                break;
        }

        label_blue_correct.text = BattleController.sharedInstance().blueProfile.totalCorrect.ToString();
        label_red_correct.text = BattleController.sharedInstance().redProfile.totalCorrect.ToString();
        label_blue_wrong.text = BattleController.sharedInstance().blueProfile.totalWrong.ToString();
        label_red_wrong.text = BattleController.sharedInstance().redProfile.totalWrong.ToString();

        // Cleared after each report, so a later call without a new win event shows the blue
        // sprite.
        winner = GameController.playerEnum.None;
    }

    void EndGame (GameController.playerEnum player) {
        this.winner = player;
    }

}
