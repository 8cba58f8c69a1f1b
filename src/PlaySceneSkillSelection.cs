/*
 * Runs one side's skill-selection panel, identified by panelist. Start hands the shared
 * description label and object to every button's drag item, hides the panel when the premium
 * package is locked or the mode is practice, and resets the view. Each selection update recounts
 * the filled containers to drive the progress bar and the confirm button. Confirming notifies
 * GameController, blocks further input and shows the ready text. slideOutPanel moves the panel
 * away, and the start-animation event deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaySceneSkillSelection : MonoBehaviour {

    public GameController.playerEnum panelist;

    public List<SkilDragDropContainer> skillContainerList;
    public List<PlayerSkillButton> skillButtonList;

    public UIButton confirmButton;
    public UIButton backButton;

    public UIProgressBar progress;

    public GameObject uiBlocker;

    /// <summary>
    /// Becomes true on confirmation, and after that updateView can never re-enable the confirm
    /// button.
    /// </summary>
    bool _isSelectionReady = false;

    public GameObject skillDescriptionObject;
    public UILabel skillNameLabel;
    public UILabel skillDescLabel;

    public float skillLabelTweenPos_InitY;
    public float skillLabelTweenPos_TargetY;

    public float skillSelectionInitPosY;

    void Awake () {
        GameController.OnSwitchGameState += onSwitchGameState;
        GameController.OnSkillSelectionUpdate += updateView;
        AnimationController.OnStartAnimationFinished += onStartAnimationFinished;
    }

    void OnDestroy () {
        GameController.OnSwitchGameState -= onSwitchGameState;
        GameController.OnSkillSelectionUpdate -= updateView;
        AnimationController.OnStartAnimationFinished -= onStartAnimationFinished;
    }

    void onSwitchGameState (GameController.GameState prev, GameController.GameState next) {

    }

    void onStartAnimationFinished () {
        gameObject.SetActive(false);
    }

	void Start () {
        confirmButton.isEnabled = false;
        _isSelectionReady = false;

        // Every drag item writes to the same shared description object and labels held by this
        // panel.
        for(int i = 0; i < skillButtonList.Count; i++) {
            skillButtonList[i].gameObject.GetComponent<SkillDragDropItem>().skillDescriptionObject = skillDescriptionObject;
            skillButtonList[i].gameObject.GetComponent<SkillDragDropItem>().skillDescLabel = skillDescLabel;
            skillButtonList[i].gameObject.GetComponent<SkillDragDropItem>().skillNameLabel = skillNameLabel;
        }

        // The panel is hidden here, but initView still runs after it.
        if(!DataHelper.isPremiumPackageUnlock || DataHelper.CurrentPlayMode == "Practice") {
            gameObject.SetActive(false);
            skillDescriptionObject.SetActive(false);
        }
        initView();
	}

    /// <summary>
    /// Restores every button's scale, clears its description flag, puts the prompt texts back and
    /// moves the label group to local y 170.
    /// </summary>
    public void initView () {
        foreach(PlayerSkillButton go in skillButtonList) {
            iTween.ScaleTo(go.gameObject, Vector3.one, 0.5f);
            go.gameObject.GetComponent<SkillDragDropItem>().isShowDescription = false;
        }

        skillNameLabel.text = Localization.Get("ChooseYourSkill");
        skillDescLabel.text = Localization.Get("ChooseSkillNotice");
        iTween.MoveTo(skillNameLabel.gameObject.transform.parent.gameObject,
            iTween.Hash("y", 170,
                        "islocal", true,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeOutQuart)
                        );
    }

    public void updateView () {
        int count = 0;

        // A container counts as filled when it has a SkillDragDropItem among its children.
        // Example: two of three filled gives progress 2/3 ≈ 0.667 and leaves confirm disabled. An
        // empty container list gives valid true and a 0/0 progress of NaN.
        foreach(SkilDragDropContainer container in skillContainerList) {
            if(container.GetComponentInChildren<SkillDragDropItem>() != null) {
                count++;
            }
        }

        // Collapses any expanded skill description whenever the selection changes.
        foreach(PlayerSkillButton go in skillButtonList) {
            if(go.gameObject.GetComponent<SkillDragDropItem>().isShowDescription) {
                iTween.ScaleTo(go.gameObject, Vector3.one, 0.5f);
                go.gameObject.GetComponent<SkillDragDropItem>().showSkillDescription(false);
            }
        }

        bool valid = (count == skillContainerList.Count);

        confirmButton.isEnabled = valid && !_isSelectionReady;
        progress.value = (float) count / (float) skillContainerList.Count;
        
    }

    /// <summary>
    /// Collapses the description of every button except the one passed in. The argument's
    /// gameObject is read, so it must not be null.
    /// </summary>
    public void resetSelectionTransform (SkillDragDropItem ignore) {
        foreach(PlayerSkillButton go in skillButtonList) {
            if(go.gameObject != ignore.gameObject && go.gameObject.GetComponent<SkillDragDropItem>().isShowDescription) {
                iTween.ScaleTo(go.gameObject, new Vector3(1, 1, 1), 0.5f);
                go.gameObject.GetComponent<SkillDragDropItem>().showSkillDescription(false);
            }
        }
    }

    /// <summary>
    /// Calls OnClick on the item currently sitting in each filled container.
    /// </summary>
    public void resetSelection () {
        Debug.Log("Reset Selection");
        foreach(SkilDragDropContainer container in skillContainerList) {
            if(container.GetComponentInChildren<SkillDragDropItem>() != null) {
                container.GetComponentInChildren<SkillDragDropItem>().OnClick();
            }
        }
    }

    void confirmSelection () {
        Debug.Log("Confirm Selection");
        // The button is disabled and the ready flag is set before any further update, so confirm
        // cannot be pressed twice. The blocker then stops further input.
        confirmButton.isEnabled = false;
        GameController.sharedInstance().onSkillSelected(panelist);
        _isSelectionReady = true;
        uiBlocker.SetActive(true);
        ReadyBattle();
    }

    void ReadyBattle () {
        // Replaces the prompt with the ready text and moves the label group back to
        // skillLabelTweenPos_InitY.
        skillNameLabel.text = Localization.Get("ReadyToBattle");
        skillDescLabel.text = string.Empty;
        iTween.MoveTo(skillNameLabel.gameObject.transform.parent.gameObject,
            iTween.Hash("y", skillLabelTweenPos_InitY,
                        "islocal", true,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeOutQuart)
                        );
    }

    /// <summary>
    /// Offsets use the blocker collider's height. Example: height 640 and skillSelectionInitPosY
    /// 100 move Red up 540 and Blue down 740. Only the Red tween calls onSetSkillFinished on
    /// GameController's object when it completes. In both branches the description object moves by
    /// the collider height, starting after a 0.25 s delay.
    /// </summary>
    public void slideOutPanel () {
        if(panelist == GameController.playerEnum.Red) {
            iTween.MoveTo(this.gameObject, 
                iTween.Hash("position", this.transform.localPosition + Vector3.up*(uiBlocker.GetComponent<BoxCollider>().size.y-skillSelectionInitPosY),
                    "islocal", true,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.linear,
                    "oncomplete", "onSetSkillFinished",
                    "oncompletetarget", GameController.sharedInstance().gameObject)
                    );
            iTween.MoveTo(skillDescriptionObject,
                iTween.Hash("position", skillDescriptionObject.transform.localPosition + Vector3.up * uiBlocker.GetComponent<BoxCollider>().size.y,
                    "islocal", true,
                    "time", 0.25f,
                    "delay", 0.25f,
                    "easetype", iTween.EaseType.linear)
                    );
        }
        else if(panelist == GameController.playerEnum.Blue) {
            iTween.MoveTo(this.gameObject, 
                iTween.Hash("position", this.transform.localPosition + Vector3.down * (uiBlocker.GetComponent<BoxCollider>().size.y+skillSelectionInitPosY),
                    "islocal", true,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.linear)
                    );
            iTween.MoveTo(skillDescriptionObject,
               iTween.Hash("position", skillDescriptionObject.transform.localPosition + Vector3.down * uiBlocker.GetComponent<BoxCollider>().size.y,
                   "islocal", true,
                   "time", 0.25f,
                   "delay", 0.25f,
                   "easetype", iTween.EaseType.linear)
                   );
        }
    }


    /// <summary>
    /// Logs which side's panel finished sliding out.
    /// </summary>
    void EndSlideOutTween () {
        Debug.Log(panelist + " SLIDE OUT DONE!");
    }
}
