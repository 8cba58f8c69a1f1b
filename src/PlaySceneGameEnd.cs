/*
 * Builds and runs the end-of-match screen. Awake subscribes to GameController and
 * AnimationController events and then hides the object. While play goes on, each shown question
 * adds a statistics row, and the answer events mark that row for each side. EndGame stores the
 * winner. When the object is later enabled, startEndAnimation runs one second afterwards and picks
 * a win, lose or all-complete animation from the play mode, the played side and the stored level.
 * EndAnimation adds the final touches, and showStatistic/closeStatistic slide the statistics panel
 * in and out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaySceneGameEnd : MonoBehaviour {
    /// <summary>
    /// Set by EndGame and read by startEndAnimation, playGameEndVoiceOver and EndAnimation, so the
    /// win event has to arrive before those run.
    /// </summary>
    public GameController.playerEnum winner;

    public GameObject winAnimation_blue;
    public UILabel resultTitle_blue;
    public UILabel resultSubtitle_blue;
    public GameObject completeAnim_PracticeBlue;
    public GameObject completeAnim_PracticeRed;

    public GameObject winAnimation_red;
    public UILabel resultTitle_red;
    public UILabel resultSubtitle_red;

    public GameObject Practice_winAnim;
    public GameObject Practice_loseAnim;
    public GameObject winAnim_PracticeRed, winAnim_PracticeBlue;
    public GameObject loseAnim_PracticeRed, loseAnim_PracticeBlue;


    public List<GameObject> Practice_Grade;

    public UILabel allMissionCompletedLabel;

    public Transform statisticView;
    public Transform statisticUIControl;
    public GameObject itemPref;
    public GameObject itemParent;

    /// <summary>
    /// Row most recently created by generateItem. The answer handlers write into it without a null
    /// check, so a question-shown event must come before any answer event.
    /// </summary>
    private StatisticsScrollItems currentItem;

    public UI2DSprite blueplane, redplane;

	/// <summary>
	/// Subscriptions are made before the object deactivates itself, so the static events still
	/// reach these handlers while it is hidden. Deactivating here also means OnEnable runs only
	/// when something activates the screen later.
	/// </summary>
	void Awake () {
        GameController.OnGameWin += EndGame;
        AnimationController.OnEndGameAnimationFinished += EndAnimation;
        GameController.OnQuestionShown += generateItem;
        GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
        GameController.OnWrongAnswerReceived += onWrongAnswerReceived;
        AnimationController.OnPlayGameEndVoiceOver += playGameEndVoiceOver;

        gameObject.SetActive(false);
	}

    /// <summary>
    /// Removes exactly the six handlers added in Awake, so the static events stop calling into this
    /// destroyed component.
    /// </summary>
    void OnDestroy () {
        GameController.OnGameWin -= EndGame;
        AnimationController.OnEndGameAnimationFinished -= EndAnimation;
        GameController.OnQuestionShown -= generateItem;
        GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
        GameController.OnWrongAnswerReceived -= onWrongAnswerReceived;
        AnimationController.OnPlayGameEndVoiceOver -= playGameEndVoiceOver;
    }

    void OnEnable () {
        // In practice mode the plane of the side not being played is dimmed to mid grey. PlaySide
        // defaults to "Red", so with no stored value the blue plane is the one dimmed.
        if(DataHelper.CurrentPlayMode == "Practice") {
            if(PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                blueplane.color = new Color(0.5f, 0.5f, 0.5f);
            }
            else {
                redplane.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
        // Invoked by method name, so renaming startEndAnimation breaks this call without a compile
        // error.
        Invoke("startEndAnimation", 1);
    }

    /// <summary>
    /// In practice mode a Red correct answer is written as a false result for whichever side is
    /// being played, and it hides that side's true marker. A Blue correct answer while playing Red
    /// is written as a Red success. Every other case records success for the reporting side. Each
    /// branch hides the opposite marker, so a row shows only one outcome per side. Example:
    /// practice, PlaySide "Blue", Blue answers correctly: the first check fails, so
    /// setResultB(true) runs.
    /// </summary>
    void onCorrectAnswerReceived (GameController.playerEnum player) {
        if(player == GameController.playerEnum.Red) {
            if(DataHelper.CurrentPlayMode == "Practice") {
                if(PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                    currentItem.setResultR(false);
                    if(currentItem.RedAnswer_T.activeSelf)
                        currentItem.RedAnswer_T.SetActive(false);
                    return;
                }
                else if(PlayerPrefs.GetString("PlaySide", "Red") == ("Blue")) {
                    currentItem.setResultB(false);
                    if(currentItem.BlueAnswer_T.activeSelf)
                        currentItem.BlueAnswer_T.SetActive(false);
                    return;
                }
            }
            currentItem.setResultR(true);
            if(currentItem.RedAnswer_F.activeSelf)
                currentItem.RedAnswer_F.SetActive(false);
        }

        else if(player == GameController.playerEnum.Blue) {
            if(DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                currentItem.setResultR(true);
                if(currentItem.RedAnswer_F.activeSelf)
                    currentItem.RedAnswer_F.SetActive(false);
                return;
            }
            currentItem.setResultB(true);
            if(currentItem.BlueAnswer_F.activeSelf)
                currentItem.BlueAnswer_F.SetActive(false);
        }
    }

    void onWrongAnswerReceived (GameController.playerEnum player) {
        // Wrong answers are ignored entirely in practice mode, so there a row's results come only
        // from onCorrectAnswerReceived.
        if(DataHelper.CurrentPlayMode == "Practice")
            return;
        if(player == GameController.playerEnum.Red) {
            currentItem.setResultR(false);
            if(currentItem.RedAnswer_T.activeSelf)
                currentItem.RedAnswer_T.SetActive(false);
        }

        else if(player == GameController.playerEnum.Blue) {
            currentItem.setResultB(false);
            if(currentItem.BlueAnswer_T.activeSelf)
                currentItem.BlueAnswer_T.SetActive(false);
        }
    }

    void startEndAnimation () {
        if(DataHelper.CurrentPlayMode == "Practice") {
            if(winner == GameController.playerEnum.Blue) {
                // This branch handles the final level. Example: with Level 5 and
                // TotalPracticeLevels 5, 6 > 5 and the all-missions branch runs. With Level 4 the
                // ordinary win branch runs instead.
                if(PlayerPrefs.GetInt("Level", 1) + 1 > GameController.sharedInstance().TotalPracticeLevels) {
                    // The played side's enum value (Red 1, Blue 2) is added to the stored status
                    // once. The achievement unlocks when both sides are in, at exactly 3.
                    int side = (int) (PlayerPrefs.GetString("PlaySide", "Red") == ("Red") ? GameController.playerEnum.Red : GameController.playerEnum.Blue);
                    // Worked case: stored status 1 after a Red run. Another Red run gives 1 & 1 =
                    // 1 and nothing is added. A Blue run gives 1 & 2 = 0, so the status becomes 3.
                    if((PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0) & side) == 0) {
                        PlayerPrefs.SetInt("PRACTICE_LevelCompletedStatus",
                            PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0) + side);
                    }
                    if(PlayerPrefs.GetInt("PRACTICE_LevelCompletedStatus", 0) == (int) GameController.playerEnum.Both) {
                        AchievementController.sharedInstance().UnlockAchievementWithLocalId("FANTASTIC");
                    }

                    // The all-complete result reuses the blue win panel, and only the completion
                    // animation for the played side is shown.
                    resultTitle_blue.text = Localization.Get("AllMissionCompleted");
                    resultSubtitle_blue.text = Localization.Get("Congratulations");
                    winAnimation_blue.SetActive(true);
                    if(PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                        completeAnim_PracticeRed.SetActive(true);
                        completeAnim_PracticeBlue.SetActive(false);
                    }
                    else {
                        completeAnim_PracticeRed.SetActive(false);
                        completeAnim_PracticeBlue.SetActive(true);

                    }
                }
                else {
                    // Ordinary practice win: the animator flag is set, and only the played side's
                    // win animation is switched on.
                    Practice_winAnim.SetActive(true);
                    Practice_winAnim.GetComponent<Animator>().SetBool("isOperationSucceeded", true);
                    if(PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                        winAnim_PracticeRed.SetActive(true);
                        winAnim_PracticeBlue.SetActive(false);
                    }
                    else {
                        winAnim_PracticeRed.SetActive(false);
                        winAnim_PracticeBlue.SetActive(true);
                    }
                }
                // Grade entry i is filled when levelGrade > i. Example: levelGrade 2 over three
                // entries shows the "on" children of entries 0 and 1 and the "off" children of
                // entry 2. A grade of 0 leaves all entries as they were.
                if(GameController.sharedInstance().levelGrade != 0) {
                    for(int i = 0; i < Practice_Grade.Count; i++) {
                        if(GameController.sharedInstance().levelGrade > i) {
                            // The true argument includes inactive children, which is needed
                            // because half of these sprites are switched off at any time.
                            UI2DSprite[] childrenUIs = Practice_Grade[i].GetComponentsInChildren<UI2DSprite>(true);
                            foreach(UI2DSprite tmp in childrenUIs) {
                                // Names are matched case-insensitively by substring, and "on" is
                                // tested first. A child whose name contains both "on" and "off" is
                                // therefore treated as an "on" sprite.
                                if(tmp.gameObject.name.ToLower().Contains("on")) {
                                    tmp.gameObject.SetActive(true);
                                }
                                else if(tmp.gameObject.name.ToLower().Contains("off")) {
                                    tmp.gameObject.SetActive(false);
                                }
                            }
                        }
                        else {
                            UI2DSprite[] childrenUIs = Practice_Grade[i].GetComponentsInChildren<UI2DSprite>(true);
                            foreach(UI2DSprite tmp in childrenUIs) {
                                if(tmp.gameObject.name.ToLower().Contains("on")) {
                                    tmp.gameObject.SetActive(false);
                                }
                                else if(tmp.gameObject.name.ToLower().Contains("off")) {
                                    tmp.gameObject.SetActive(true);
                                }
                            }
                        }

                    }
                }
            }
            else if(winner == GameController.playerEnum.Red) {
                // In practice mode a Red winner is the player's loss. The animator flag is set
                // before the lose object is activated, and the played side picks which lose
                // animation shows.
                Practice_loseAnim.GetComponent<Animator>().SetBool("isOperationSucceeded", false);
                if(PlayerPrefs.GetString("PlaySide", "Red") == ("Red")) {
                    loseAnim_PracticeRed.SetActive(true);
                    loseAnim_PracticeBlue.SetActive(false);
                }
                else {
                    loseAnim_PracticeRed.SetActive(false);
                    loseAnim_PracticeBlue.SetActive(true);
                }
                Practice_loseAnim.SetActive(true);
            }
        }
        else {
            // In versus mode the winner's own panel announces the win. The blue branch also forces
            // the blue completion animation on and the red one off.
            if(winner == GameController.playerEnum.Blue) {
                resultTitle_blue.text = Localization.Get("YouWin");
                resultSubtitle_blue.text = Localization.Get("Congratulations");
                winAnimation_blue.SetActive(true);
                completeAnim_PracticeRed.SetActive(false);
                completeAnim_PracticeBlue.SetActive(true);
            }

            else if(winner == GameController.playerEnum.Red) {
                resultTitle_red.text = Localization.Get("YouWin");
                resultSubtitle_red.text = Localization.Get("Congratulations");
                winAnimation_red.SetActive(true);
            }
        }
    }

    void playGameEndVoiceOver () {
        // Gloat lines play only outside practice. Random.Range with integers excludes the upper
        // bound, so the clip suffix is 0 to 3.
        if(DataHelper.CurrentPlayMode == "Practice") return;

        if(winner == GameController.playerEnum.Blue) {
            SoundController.sharedInstance().PlayTalk("blue_gloattalk_" + Random.Range(0, 4), false, 0);
        }

        else if(winner == GameController.playerEnum.Red) {
            SoundController.sharedInstance().PlayTalk("red_gloattalk_" + Random.Range(0, 4), false, 0);
        }
    }

    void EndAnimation () {
        if(DataHelper.CurrentPlayMode == "Practice") {
            // Uses the same final-level test as startEndAnimation to reveal the all-missions label
            // after the animation ends.
            if(PlayerPrefs.GetInt("Level", 1) + 1 > GameController.sharedInstance().TotalPracticeLevels) {
                allMissionCompletedLabel.gameObject.SetActive(true);
            }
        }
        else {
            Debug.Log("DataHelper.CurrentPlayMode " + DataHelper.CurrentPlayMode + " " +
                      (DataHelper.CurrentPlayMode == "Practice").ToString());
            // When Red wins, the statistics view is turned 180 degrees about its z axis.
            if(winner == GameController.playerEnum.Red) {
                statisticView.localEulerAngles = Vector3.forward * 180;
            }
        }
    }

    void generateItem () {
        // NGUITools.AddChild creates a new row from itemPref under itemParent for every shown
        // question. The new row replaces currentItem, so answers always go to the latest question.
        currentItem = NGUITools.AddChild(itemParent, itemPref).GetComponent<StatisticsScrollItems>();
        currentItem.QuestionLabel.text = QuestionController.sharedInstance().getQuestion();
    }

    void EndGame (GameController.playerEnum player) {
        this.winner = player;
        // Both popups are rotated toward the winning side as soon as the winner is known.
        PopupDialogController.sharedInstance().adPopup.updateRotation(winner);
        PopupDialogController.sharedInstance().noticeDialog.updateRotation(winner);
    }

    public void showStatistic () {
        // Slides the statistics control to its local origin over half a second.
        iTween.MoveTo(statisticUIControl.gameObject,
            iTween.Hash("position", Vector3.zero,
                "islocal", true,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInOutCubic)
            );
    }

    public void closeStatistic () {
        // Slides the control to local x = 1 and, when the tween completes, has iTween call
        // disableStatistic by name on this object.
        iTween.MoveTo(statisticUIControl.gameObject,
            iTween.Hash("position", Vector3.right,
                "islocal", true,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeInOutCubic,
                "oncomplete", "disableStatistic",
                "oncompletetarget", this.gameObject)
            );
    }

    /// <summary>
    /// Target of closeStatistic's completion callback, which finds it by name.
    /// </summary>
    void disableStatistic () {
    }
}
