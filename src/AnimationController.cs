/*
 * Shows a start effect object when the game enters its StartAnimation state and hides it when
 * OnStartAnimationFinished is raised. It also exposes a singleton and several static completion
 * events for other components. Listeners are added in Awake and removed in OnDestroy. After the
 * first finish, the state-switch handler is dropped, so the effect is not shown again while this
 * instance lives.
 */
using UnityEngine;
using System;

public class AnimationController : MonoBehaviour
{
    // instance
	static private AnimationController        _instance = null;
    public static System.Action OnStartAnimationFinished;
    public static System.Action OnSplashAnimationFinished;
    public static System.Action OnEndGameAnimationFinished;
    public static System.Action OnPanelLockAnimationFinished;
    public static System.Action OnEnterSceneAnimationFinished;
    public static System.Action OnPlayGameEndVoiceOver;


    /// <summary>
    /// Returns whatever Awake last stored, which is null before any Awake has run; the error is
    /// only logged.
    /// </summary>
    public static AnimationController sharedInstance()
    {
        if (_instance == null)
        {
            Debug.LogError("Animation Conroller not Initialized");
        }
        return _instance;
    }

    void Awake()
    {
        // singleton instance
        if (_instance != null) 
        {
            Debug.LogError("Animation Conroller Instance");
        }
        // A second instance still takes over the static slot after the log, and the earlier one
        // keeps its own listeners until it is destroyed.
        _instance = this;
		addListener ();
    }

    void OnDestroy()
    {
        removeListener();

    }

    // Use this for initialization
    void Start()
    {
        
    
    }

    public GameObject startEffect;

    void addListener()
    {
        GameController.OnSwitchGameState += onSwitchGameState;
        OnStartAnimationFinished += onStartAnimationFinished;
    }

    void removeListener()
    {
        GameController.OnSwitchGameState -= onSwitchGameState;
        OnStartAnimationFinished -= onStartAnimationFinished;
    }



    // Event Handler
    void onStartAnimationFinished()
    {
        Debug.Log("onStartAnimationFinished");
        stopStartEffect();
        // Unsubscribing here stops later StartAnimation switches from showing the effect again;
        // the matching removal in removeListener then finds nothing and does nothing.
        GameController.OnSwitchGameState -= onSwitchGameState;
    }

    void onSwitchGameState(GameController.GameState prev, GameController.GameState next)
    {
        if (next == GameController.GameState.StartAnimation)
        {
            playStartEffect();
        }
    }

    // function 
    // play animation

    void playStartEffect()
    {
        startEffect.SetActive(true);
    }

    void stopStartEffect()
    {
        startEffect.SetActive(false);
    }

  
	

}
