/*
 * Drives scene flow from one instance that survives scene loads. On the splash scene it sets play
 * defaults, records the first install date and starts loading the home scene in the background.
 * That scene is only activated once the splash animation finishes. SwitchScene loads the target
 * scene, records it and tells OnSwitchScene listeners.
 */
using System;
using UnityEngine;

#region SELF

public class AppController : MonoBehaviour
{
	#region Variable

	public enum SceneType
	{
		Any,
		Splash,
		Home,
		Customize,
		GamePlay,
	}

	//Delegate
	public static Action <SceneType,SceneType> OnSwitchScene;

	//Instance
	private static AppController _instance;

	public SceneType currentScene;
	private AsyncOperation async;

	#endregion
	
	#region Loaded Events

	public static AppController sharedInstance ()
	{
		if (_instance == null)
		{
			Debug.LogError ("AppController not Initialized");
		}
		
		return _instance;
	}

	void Awake ()
	{
		if (_instance != null)
		{
			Debug.LogWarning ("Multiple AppController Instance");
			Destroy (gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad (gameObject);

		addListener ();

		DataStorage.InitSaves ();
	}



	void OnDestroy ()
	{
		removeListener ();
	}

	void Start ()
	{
		if (currentScene == SceneType.Splash) 
		{
			init();
		}
	}

	void init()
	{
		DataHelper.CurrentPlayMode = "Normal";
		DataHelper.FailedAttempt = DataHelper.DefaultFailAttemptTimes;
		DataHelper.ParentalUnlockTime = string.Empty;
		// allowSceneActivation false lets HomePage load in the background while the splash plays.
		// onSplashAnimationFinished sets it back to true to show the scene.
		async = Application.LoadLevelAsync ("HomePage");
		async.allowSceneActivation = false;

		PopupDialogController.CanShowPopup = false;
		// An empty string means no date has been stored yet, so the date is written only on the
		// first run.
		if (DataHelper.InstallDate == string.Empty) 
		{
			DataHelper.InstallDate = DateTime.Now.ToString();
			Debug.Log ("DataHelper.InstallDate " + DataHelper.InstallDate.ToString ());
			Debug.Log (DateTime.Parse (DataHelper.InstallDate));
		}
	}
	#endregion


	#region Event
	void onSplashAnimationFinished ()
	{
		SoundController.sharedInstance ().PlayBGM ("bgm_home", true, 0f);
		async.allowSceneActivation = true;

		PopupDialogController.CanShowPopup = true;
		SwitchScene(SceneType.Splash, SceneType.Home);
	}

	#endregion

	#region Private

	void addListener ()
	{
		AnimationController.OnSplashAnimationFinished += onSplashAnimationFinished;
	}

	void removeListener ()
	{
		AnimationController.OnSplashAnimationFinished -= onSplashAnimationFinished;
	}

#endregion

	#region Static

	/// <summary>
	/// This reads _instance, so an AppController must have woken first. Going from Splash to Home
	/// loads nothing, because the background load started in init brings in HomePage. Targets other
	/// than GamePlay and Home load no scene but are still recorded and broadcast.
	/// </summary>
	public static void SwitchScene (SceneType lastScene, SceneType nextScene)
	{
		switch(nextScene)
		{
		case SceneType.GamePlay: 
			Application.LoadLevel ("PlayScreen");			
			break;
		case SceneType.Home:
			MunerisController.sharedInstance().ReportEvent("@Home");
			if(lastScene != SceneType.Splash)
			{
				Application.LoadLevel ("HomePage");
			}
			break;
		}

		_instance.currentScene = nextScene;
		Debug.Log("currentScene " + _instance.currentScene);
		if (OnSwitchScene != null) 
		{
			OnSwitchScene(lastScene,nextScene);
			Debug.Log("Broadcast OnSwitchScene Listener");
		}
	}
	#endregion
}

#endregion
