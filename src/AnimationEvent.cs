/*
 * Relays animation events, which Unity calls by method name on this GameObject, to
 * AnimationController's static events, and plays the sound effect named by an event's string
 * argument.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour {

    void OnStartAnimationFinished()
    {

        Debug.Log("OnStartAnimationFinished");
        AnimationController.OnStartAnimationFinished.Invoke();
    }

    void OnSplashAnimationFinished()
    {
        Debug.Log("OnSplashAnimationFinished");
        AnimationController.OnSplashAnimationFinished.Invoke();
    }

    void PlayAudioClip(string clip)
    {
        // Sound is skipped only when a HomeMenuController exists and its homeBG Animator's
        // isPlayAudio is false; with no HomeMenuController the clip always plays.
        if (HomeMenuController.sharedInstance() != null && !HomeMenuController.sharedInstance().homeBG.GetComponent<Animator>().GetBool("isPlayAudio"))
            return;

        SoundController.sharedInstance().PlaySFX(clip);
    }

    void PlayGameEndVoiceOver()
    {
        AnimationController.OnPlayGameEndVoiceOver.Invoke();
    }

    void OnPanelLockAnimationFinished()
    {
        AnimationController.OnPanelLockAnimationFinished.Invoke();
    }

    void OnEndGameAnimationFinished()
    {
        Debug.Log("OnEndGameAnimationFinished");
        AnimationController.OnEndGameAnimationFinished.Invoke();
    }
    void OnEnterSceneAnimationFinished()
    {
        // Returns early without an AchievementController; otherwise it only logs.
        if (AchievementController.sharedInstance() == null)
            return;

        Debug.Log("OnEnterSceneAnimationFinished");
    }
}
