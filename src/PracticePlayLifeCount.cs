using UnityEngine;

/// <summary>
/// Single life counter for practice mode; it only tracks Red's life against the enemy's starting
/// life.
/// </summary>
public class PracticePlayLifeCount : MonoBehaviour {

    #region properties
    int initLife;
    public UILabel lifeLabel;
    public bool isPracticeCounter = false;
    #endregion

    #region MonoBehavior methods
    void Awake(){

        // This deactivates the object but does not return, so the events are subscribed even when
        // the counter is hidden.
        if (DataHelper.CurrentPlayMode != "Practice" && !isPracticeCounter){
            gameObject.SetActive(false);
        }

        GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered += onPlayerRecovered;
    }

    void OnDestroy(){
        GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
        BattleController.OnPlayerRecovered -= onPlayerRecovered;
    }

    void Start () {

        initLife = GameController.sharedInstance().InitEnemyLife;
        lifeLabel.text = initLife.ToString();

    }

    #endregion

    #region event handlers
    /// <summary>
    /// Only Red's recovery counts here, capped the same way as the battle bar, with no clamp once
    /// the addition is made.
    /// </summary>
    private void onPlayerRecovered(GameController.playerEnum player, int amount){
        if (player == GameController.playerEnum.Red){
            int redLifeAmount = int.Parse(lifeLabel.text);
            if (initLife > redLifeAmount){
                lifeLabel.text = (redLifeAmount + amount).ToString();
            }
            else{
                lifeLabel.text = initLife.ToString();
            }
        }

    }

    private void onCorrectAnswerReceived(GameController.playerEnum player){
        int redLifeAmount = int.Parse(lifeLabel.text);

        // Only Blue's correct answers cost Red a point; a correct answer from Red changes nothing
        // here.
        if (player == GameController.playerEnum.Blue){

            if (BattleController.sharedInstance().redProfile.isInvincible)
                return;

            lifeLabel.text = (redLifeAmount - 1).ToString();
        }

    }
    #endregion

}
