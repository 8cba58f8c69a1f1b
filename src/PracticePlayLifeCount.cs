/*
 * Shows a single life counter for Practice mode that tracks only Red's life. Blue's correct answer
 * lowers it by one unless Red is invincible, and Red's recovery raises it, capped at the starting
 * life. The label text is the only store of the current value, so both handlers parse it and it
 * must stay a plain integer. Handlers are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PracticePlayLifeCount : MonoBehaviour {

    #region properties
    /// <summary>
    /// Starting life from GameController.InitEnemyLife, used as the recovery cap.
    /// </summary>
    int initLife;
    public UILabel lifeLabel;
    public bool isPracticeCounter = false;
    #endregion

    #region MonoBehavior methods
    void Awake(){

        // A hidden counter returns before subscribing, so it never reacts to game events.
        if (DataHelper.CurrentPlayMode != "Practice" && !isPracticeCounter){
            gameObject.SetActive(false);
            return;
        }

        GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered += onPlayerRecovered;
    }

    void OnDestroy(){
        GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered -= onPlayerRecovered;
    }

    void Start () {

        // The start comes from the game controller here, not from PlayerPrefs as in the battle
        // bar.
        initLife = GameController.sharedInstance().InitEnemyLife;
        lifeLabel.text = initLife.ToString();

    }

    #endregion

    #region event handlers
    /// <summary>
    /// Only Red's recovery counts here, capped at the starting life the same way as the battle bar.
    /// </summary>
    private void onPlayerRecovered(GameController.playerEnum player, int amount){
        if (player == GameController.playerEnum.Red){
            int redLifeAmount = int.Parse(lifeLabel.text);
            if (initLife > redLifeAmount){
                lifeLabel.text = Mathf.Min(redLifeAmount + amount, initLife).ToString();
            }
            else{
                lifeLabel.text = initLife.ToString();
            }
        }

    }

    /// <summary>
    /// Only Blue's correct answer costs a life here; Red's answer leaves the counter unchanged.
    /// </summary>
    private void onCorrectAnswerReceived(GameController.playerEnum player){
        int redLifeAmount = int.Parse(lifeLabel.text);

        if (player == GameController.playerEnum.Blue){

            if (BattleController.sharedInstance().redProfile.isInvincible)
                return;

            // For example, "4" becomes "3".
            lifeLabel.text = (redLifeAmount - 1).ToString();
        }

    }
    #endregion

}
