/*
 * Persistent tutorial controller in which a newer instance replaces the older one by destroying
 * its object. StartTutorial blocks input by activating inputDisable for every step except
 * BattleMenuItem.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

    static TutorialController _instance;

    public GameObject menuItem;
    public GameObject skillSelectUI;
    public GameObject playUI;
    public GameObject inputDisable;

    public enum TutorialStep {
        BattleMenuItem,
        SkillSelect,
        Hammer,
        SkillUse
    }

    /// <summary>
    /// Logs an error but still returns null when no instance has awoken.
    /// </summary>
    public static TutorialController shareInstance() {
        if (_instance == null) {
            Debug.LogError("TutorialController not Initialized");
        }

        return _instance;
    }

    void Awake() {
        if (_instance != null) {
            Debug.LogWarning("Multiple TutorialController Instance");
            Destroy(_instance.gameObject);
        }

        _instance = this;
        DontDestroyOnLoad(this.gameObject);

        addListener();
    }

    void OnDestroy() {
        removeListener();
    }

    void addListener() {
    }

    void removeListener() {
    }

    void Start() {
    }

    void Update() {

    }

    public void StartTutorial(TutorialStep tutorialStep) {

        // For any step other than BattleMenuItem, inputDisable must be assigned before this runs.
        if (tutorialStep != TutorialStep.BattleMenuItem) {
            inputDisable.SetActive(true);
        }

        switch (tutorialStep) {
            case TutorialStep.BattleMenuItem:
                break;
            case TutorialStep.SkillSelect:
                break;
            case TutorialStep.Hammer:

                break;
            case TutorialStep.SkillUse:

                break;
        }
    }

    public void StopTutorial() {
    }
}
