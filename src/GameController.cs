/*
 * Runs one battle scene as a singleton hub. It reads practice-level settings from the
 * PracticeLevels resource, tracks the game state and relays static events between the question,
 * animation and UI parts. A round goes from the start animation, through an optional trial-skill
 * description, to a countdown and OnGameStart. After that, QuestionController raises
 * OnQuestionShown, each side's finished question animation opens the answer window, and
 * OnAnswerReceived checks the choice against QuestionController. Both players must report through
 * OnGameEnd before OnGameWin ends, grades and reports the game.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{

	private static GameController _instance;

	/// <summary>
	/// Becomes true once the game first reaches Playing; onGameContinue uses it to resume to
	/// Playing rather than back to StartAnimation.
	/// </summary>
	private bool isGameStart = false;

	public PlaySceneUI redPanel;
	public PlaySceneUI bluePanel;
	public PlaySceneSkillSelection redSkillSelection;
	public PlaySceneSkillSelection blueSkillSelection;

	public GameObject pauseView;
	public GameObject endgameView;

	public int trialSkillChoice = 0;
	public List<PlayerSkillButton> trialSkillList;

	public GameObject setSkillOutline;
	public GameObject normalPause;
	public GameObject practicePause;
	public GameObject PracticePlayPanel;
	public GameObject timerBar;
	public GameObject container_normal;
	public GameObject container_practice;
	public GameObject background_normal;
	public GameObject redBackground;
	public GameObject blueBackground;
	/// <summary>
	/// Row index into PracticeLevels, read from the Level preference in practice mode only.
	/// </summary>
	private int CurrentLevel;


	public List<PlayerSkill> trialSkillDict {get;private set;}

	public GameObject countDownStageLabel;
	public UILabel stageLabel;

	/// <summary>
	/// Seconds allowed per question in practice mode, from column 3 of the level row; the
	/// per-question countdown restarts from this value.
	/// </summary>
	private float EachQuestionTime;
	private bool isTimeGradeMinusDone;

	public PlayScreenPopupGroup redDescriptionGroup;
	public PlayScreenPopupGroup blueDescriptionGroup;
	public Transform redDescriptionTransform;
	public Transform blueDescriptionTransform;

	public static System.Action OnTrialSkillDescribeEndActive;

	public static System.Action OnTrialSkillDescribeCompleted;

	public int TotalPracticeLevels {get; private set;}
	public int InitPlayerLife {get; private set;}
	public int InitEnemyLife {get; private set;}
	public float ExpectLevelTime {get; private set;}
	/// <summary>
	/// Star grade: starts at the configured maximum in practice mode, keeps its default of zero
	/// otherwise, and EndGame lowers it.
	/// </summary>
	public int levelGrade {get; private set;}

	public enum GameState {
		Playing,
		Pause,
		SkillSelection,
		StartAnimation,
		EndAnimation,
		EndReport,
		EndSetSkillAnimation,
		SkillDescription
	}

	public enum PlayerSkill {
		None,
		SwapOX,
		ReflectQuestion,
		Shield,
		CrackScreen,
		BigCanon,
		AddLife
	}

	//Enum
	public enum playerEnum {
		/// <summary>
		/// Values are summed as flags: Red (1) + Blue (2) equals Both (3), which questionShown,
		/// confirmedPlayer, winPlayer and skillSelected rely on.
		/// </summary>
		None,
		Red,
		Blue,
		Both
	}

	//Static 
	public static System.Action<int> OnStartCountDown;
	public static System.Action<playerEnum>OnCorrectAnswerReceived;
	public static System.Action<playerEnum>OnWrongAnswerReceived;
	public static System.Action<bool, playerEnum>OnAnswerReceived;
	public static System.Action OnQuestionShown;
	public static System.Action<playerEnum>OnQuestionShownAnimCompleted;
	public static System.Action<playerEnum>OnGameWin;
	public static System.Action OnGameStart;
	public static System.Action OnGamePaused;
	public static System.Action OnGameContinue;
	public static System.Action<GameState,GameState>OnSwitchGameState;
	public static System.Action OnSkillSelectionUpdate;
	public static System.Action OnSetSkillProcessFinished;
	public static System.Action<playerEnum, playerEnum>OnGameEnd;

	/// <summary>
	/// Sum of the players whose question animation has finished; reaching Both opens the answer
	/// window, and it is set back to None only after a correct answer.
	/// </summary>
	private playerEnum questionShown;
	private int answeredQuestionNum;
	private int nextGate;
	private playerEnum confirmedPlayer;
	private playerEnum winPlayer;
	private playerEnum skillSelected;
	private int tempStageGate = -1;

	/// <summary>
	/// Logs an error but still returns null when no controller has woken yet.
	/// </summary>
	public static GameController sharedInstance()
	{
		if (_instance == null)
			Debug.LogError ("Game Conroller not Initialized");
		return _instance;
	}

	/// <summary>
	/// A second instance logs an error and then replaces the first as the shared one.
	/// </summary>
	void Awake() {
		if (_instance != null)
			Debug.LogError ("Multiple Game Conroller Instance");
		_instance = this;

		hasSomeoneAnswered = false;

		addListener ();
		//Skill selection for pp
		if (DataHelper.isPremiumPackageUnlock && DataHelper.CurrentPlayMode != "Practice") {
			// The state is set directly here, so no OnSwitchGameState event fires for it.
			currentGameState = GameState.SkillSelection;
		} else {
			currentGameState = GameState.StartAnimation;
		}

		//Practice Mode Setting
		if (DataHelper.CurrentPlayMode == "Practice") {
			TextAsset PracticeLevels = Resources.Load ("PracticeLevels") as TextAsset;
			CurrentLevel = PlayerPrefs.GetInt("Level", 1);

			stageLabel.text = Localization.Get ("Stage")+" "+CurrentLevel;

			// Each PracticeLevels line is a comma-separated row: column 1 is player life, 2 is
			// enemy life and 3 is seconds per question. The level number indexes rows directly, so
			// row 0 is never read as a level, and the level count is the line total minus one.
			TotalPracticeLevels = PracticeLevels.text.Split ('\n').Length - 1;
			InitPlayerLife = int.Parse (PracticeLevels.text.Split ('\n')[CurrentLevel].Split (',')[1]);
			InitEnemyLife = int.Parse (PracticeLevels.text.Split ('\n')[CurrentLevel].Split (',')[2]);
			EachQuestionTime = float.Parse (PracticeLevels.text.Split ('\n')[CurrentLevel].Split (',')[3]);
			// Expected time for every enemy-life question beyond the first, each costing the
			// question delay plus twice the show delay; for example enemy life 5, delay 1 s and
			// show delay 0.5 s give 4 × 2 = 8 s.
			ExpectLevelTime = (InitEnemyLife - 1) * (InGameSettings.sharedInstance ().questionDelaySecond + InGameSettings.sharedInstance ().questionShowDelaySecond * 2);
			levelGrade = InGameSettings.sharedInstance ().maxPracticeLevelGrade;
		}
	}

	void OnDestroy() {
		removeListener();
	}

	private void addListener() {
		OnGamePaused += onGamePaused;
		OnGameContinue += onGameContinue;
		OnAnswerReceived += onAnswerReceived;
		OnGameWin += EndGame;
		OnGameStart += onGameStart;
		OnQuestionShown += onQuestionShown;
		OnQuestionShownAnimCompleted += onQuestionShownAnimCompleted;
		OnTrialSkillDescribeCompleted += CountDown;
		// A finished start animation leads into the trial-skill description step, and that step's
		// completion in turn starts the countdown.
		AnimationController.OnStartAnimationFinished += TrialSkillsDescriptionShown;
		OnSetSkillProcessFinished += onSetSkillFinished;
		OnGameEnd += confirmGameWin;
	}

	private void removeListener() {
		OnGamePaused -= onGamePaused;
		OnGameContinue -= onGameContinue;
		OnAnswerReceived -= onAnswerReceived;
		OnGameWin -= EndGame;
		OnGameStart -= onGameStart;
		OnQuestionShown -= onQuestionShown;
		OnQuestionShownAnimCompleted -= onQuestionShownAnimCompleted;
		OnTrialSkillDescribeCompleted -= CountDown;
		AnimationController.OnStartAnimationFinished -= TrialSkillsDescriptionShown;
		OnSetSkillProcessFinished -= onSetSkillFinished;
		OnGameEnd -= confirmGameWin;
	}

	/// <summary>
	/// Compares the choice with QuestionController's current answer. In practice mode, a wrong
	/// answer first re-raises OnAnswerReceived with the right answer for Red, which runs the
	/// correct branch, and only then fires OnWrongAnswerReceived for the player who missed. Only
	/// the first correct answer per question counts: it closes the answer window and reports the
	/// time used.
	/// </summary>
	public void onAnswerReceived(bool choice, playerEnum player) {
		Debug.Log ("onAnswerReceived");
		if (QuestionController.sharedInstance().getAnswer() != choice) {
			if (DataHelper.CurrentPlayMode == "Practice") {
				OnAnswerReceived(QuestionController.sharedInstance().getAnswer(), playerEnum.Red);
			}
			OnWrongAnswerReceived(player);
		} else {
			if (!hasSomeoneAnswered) {
				OnCorrectAnswerReceived(player);

				hasSomeoneAnswered = true;
				onQuestionAnswerTime = false;
				if (DataHelper.CurrentPlayMode == "Practice") {
					string TimeGroup = "0.0";
					// Bucket rule: under 10 s rounds to one decimal, under 20 s to a whole number,
					// above that fixed ranges, all by the time used.
					if (EachQuestionTime - singleQuestionTime < 10f) {
						// Practice time used is the allowance minus what remains; for example 15 s
						// allowed with 11.37 s left gives 3.63, reported as 3.6.
						TimeGroup = Math.Round (EachQuestionTime - singleQuestionTime, 1, MidpointRounding.AwayFromZero).ToString ();
					} else if (EachQuestionTime - singleQuestionTime < 20f) {
						TimeGroup = Math.Round (EachQuestionTime - singleQuestionTime, MidpointRounding.AwayFromZero).ToString ();
					} else if (EachQuestionTime - singleQuestionTime < 40f) {
						TimeGroup = "20.0 - 39.9";
					} else if (EachQuestionTime - singleQuestionTime < 60f) {
						TimeGroup = "40.0 - 59.9";
					} else {
						TimeGroup = "60.0 - 1000.0";
					}

					MunerisController.sharedInstance ().ReportEvent (
						"Battle - Stage (" + PlayerPrefs.GetInt ("Level", 1).ToString () + ")", 
						"Each Correct Answer Time Used", 
						TimeGroup
					);
				} else {
					string TimeGroup = "0.0";
					if (singleQuestionTime < 10f) {
						// Outside practice, singleQuestionTime already counts up, so it is
						// bucketed directly; 14.5 rounds away from zero to 15.
						TimeGroup = Math.Round (singleQuestionTime, 1, MidpointRounding.AwayFromZero).ToString ();
					} else if (singleQuestionTime < 20f) {
						TimeGroup = Math.Round (singleQuestionTime, MidpointRounding.AwayFromZero).ToString ();
					} else if (singleQuestionTime < 40f) {
						TimeGroup = "20.0 - 39.9";
					} else if (singleQuestionTime < 60f) {
						TimeGroup = "40.0 - 59.9";
					} else {
						TimeGroup = "60.0 - 1000.0";
					}

					// Custom mode reports as Customize; other modes report the Level preference
					// followed by star.
					MunerisController.sharedInstance ().ReportEvent (
						"Battle - Mode (" + (DataHelper.CurrentPlayMode == "Custom" ? "Customize" : PlayerPrefs.GetInt ("Level", 1).ToString () + "star") + ")",
						"Each Correct Answer Time Used",
						TimeGroup
					);

				}
				// Clearing the sum lets the next question's animation completions count again from
				// None.
				questionShown = playerEnum.None;

				if (DataHelper.CurrentPlayMode == "Practice") {
					// Refills the practice timer bar over the question delay plus twice the show
					// delay.
					StartCoroutine (RefillTimer ());
				}
			}

		}
	}

	void OnApplicationFocus(bool onFocus) {
		// Pauses only while the start animation or play is running; other states carry on.
		if (!onFocus && (currentGameState == GameState.StartAnimation || currentGameState == GameState.Playing)) {
			OnGamePaused();
		}
	}

	public void onGamePaused() {
		pauseView.SetActive(true);
		changeGameState(GameState.Pause);
	}

	public void onGameContinue() {
		pauseView.SetActive(false);
		if (isGameStart)
			changeGameState (GameState.Playing);
		else
			changeGameState (GameState.StartAnimation);
	}

	public void onGameStart() {
		// GameBeginCounting rises once per started game outside practice, unless the trial install
		// bonus is set.
		if (DataHelper.CurrentPlayMode != "Practice" && !DataHelper.IsInstallTrialBonus) {
			DataHelper.GameBeginCounting++;
		}

		//Last check is Game is paused (for slow animation equipment)
		if (currentGameState == GameState.Pause) {
			// The pause is polled each frame; play begins, and isGameStart is set, only once the
			// pause ends.
			StartCoroutine("WaitForPauseEnd");
		}
		else {
			changeGameState(GameState.Playing);
			isGameStart = true;
		}
	}

	/// <summary>
	/// Polls once per frame, then does what onGameStart skipped.
	/// </summary>
	IEnumerator WaitForPauseEnd() {
		while (currentGameState == GameState.Pause) {
			yield return 1;
		}

		changeGameState(GameState.Playing);
		isGameStart = true;
	}

	/// <summary>
	/// Called once per new question; it also clears confirmedPlayer and winPlayer so end-of-game
	/// confirmations count again from zero.
	/// </summary>
	public void onQuestionShown(){
		hasSomeoneAnswered = false;	
		answeredQuestionNum++;

		if (DataHelper.CurrentPlayMode == "Practice") {
			// Practice mode counts down from the per-question allowance; other modes count up from
			// zero.
			singleQuestionTime = EachQuestionTime;		
		} else {		
			singleQuestionTime = 0;
		}
		confirmedPlayer = playerEnum.None;
		winPlayer = playerEnum.None;



	}

	public void onQuestionShownAnimCompleted(playerEnum player) {
		// In practice mode one extra is added, so Blue's completion alone (2 + 1) reaches Both,
		// while Red's alone gives 2 and does not.
		questionShown += (int)player;
		if (DataHelper.CurrentPlayMode == "Practice")
			questionShown += 1;
		
		if (questionShown == playerEnum.Both)
			onQuestionAnswerTime = true;
	}

	public void BackHome() {
		AppController.SwitchScene (AppController.SceneType.GamePlay, AppController.SceneType.Home);
	}

	public GameState currentGameState {get; private set;}
	/// <summary>
	/// Raises OnSwitchGameState with the previous and the new state, even when they are the same.
	/// </summary>
	void changeGameState(GameState next) {
		GameState prev = currentGameState;
		currentGameState = next;

		if (OnSwitchGameState != null)
			OnSwitchGameState(prev, next);
	}

	public float gameTime {get; private set;}
	public float singleQuestionTime {get; private set;}
	public bool hasSomeoneAnswered {get; set;}
	public bool onQuestionAnswerTime {get; set;}


	// Use this for initialization
	void Start () {

		gameTime = 0;
		singleQuestionTime = 0;
		Debug.Log ("gamestate "+currentGameState);
		if (DataHelper.CurrentPlayMode == "Practice") {
			normalPause.SetActive (false);
			practicePause.SetActive (true);
			container_normal.SetActive(false);
			background_normal.SetActive(false);

			container_practice.SetActive(true);
			PracticePlayPanel.SetActive(true);
			// The PlaySide preference picks which colour background shows, defaulting to Red.
			if (PlayerPrefs.GetString ("PlaySide", "Red") == "Red") {
					redBackground.SetActive(true);
					blueBackground.SetActive(false);
				}
			else {
					redBackground.SetActive(false);
					blueBackground.SetActive(true);
				}

		} else {
			normalPause.SetActive (true);
			practicePause.SetActive (false);
			background_normal.SetActive(true);
			container_normal.SetActive(true);
			container_practice.SetActive(false);
			PracticePlayPanel.SetActive(false);
		}

		// Non-premium or practice games use a trial skill pair instead of the skill selection
		// screen.
		if (!DataHelper.isPremiumPackageUnlock || DataHelper.CurrentPlayMode == "Practice") {
			setSkillOutline.SetActive (false);
			trialSkillDict = new List<GameController.PlayerSkill>();
			// The stored set number advances by one and wraps to 0. With three sets it goes -1, 0,
			// 1, 2, 0 across games; the -1 default makes the first game use set 0.
			if (PlayerPrefs.GetInt ("TRIALPLAY_TrialSkillSetNo", -1) + 1 < InGameSettings.sharedInstance().trialSkillDict.Count) {
				PlayerPrefs.SetInt ("TRIALPLAY_TrialSkillSetNo", PlayerPrefs.GetInt ("TRIALPLAY_TrialSkillSetNo", -1) + 1);
			} else {
				PlayerPrefs.SetInt ("TRIALPLAY_TrialSkillSetNo", 0);
			}
			Debug.Log ("trialskillsetno "+PlayerPrefs.GetInt ("TRIALPLAY_TrialSkillSetNo", -1));
			// The chosen entry's Key and Value become the two trial skills, copied for the popup
			// groups.
			trialSkillDict.Add (InGameSettings.sharedInstance().trialSkillDict [PlayerPrefs.GetInt ("TRIALPLAY_TrialSkillSetNo", -1)].Key);
			trialSkillDict.Add (InGameSettings.sharedInstance().trialSkillDict [PlayerPrefs.GetInt ("TRIALPLAY_TrialSkillSetNo", -1)].Value);
			PlayScreenPopupGroup.currentSkills = new List<PlayerSkill> (trialSkillDict);

			redDescriptionGroup.gameObject.transform.position = redDescriptionTransform.position;
			redDescriptionGroup.gameObject.transform.eulerAngles = redDescriptionTransform.eulerAngles;
			blueDescriptionGroup.gameObject.transform.position = blueDescriptionTransform.position;
			blueDescriptionGroup.gameObject.transform.eulerAngles = blueDescriptionTransform.eulerAngles;
			redDescriptionGroup.InitByStatic ();
			blueDescriptionGroup.InitByStatic ();
			// Unlike Awake, this goes through changeGameState, so listeners see the StartAnimation
			// state.
			changeGameState(GameState.StartAnimation);
		}
	}

	// Update is called once per frame
	void Update () {

		// Escape pauses during the start animation or play and leaves to the home scene in any
		// other state.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (currentGameState == GameState.StartAnimation || currentGameState == GameState.Playing) {
				OnGamePaused();
			} else {
				BackHome ();
			}
		}
			
		// When practice time runs out, the game answers on Red's behalf with the right answer;
		// because a correct answer clears onQuestionAnswerTime, this fires once per question.
		if (DataHelper.CurrentPlayMode == "Practice" && singleQuestionTime <= 0) {
			if (onQuestionAnswerTime) {
				OnAnswerReceived (QuestionController.sharedInstance ().getAnswer (), playerEnum.Red);
			}
		}

		// Time advances only while Playing, so pauses and animations are not counted.
		if (currentGameState == GameState.Playing) {
			gameTime += Time.deltaTime;

			if (onQuestionAnswerTime) {
				if (DataHelper.CurrentPlayMode == "Practice") {
					singleQuestionTime -= Time.deltaTime;

					// Fill is the remaining share of the allowance, held at 0 once time runs out.
					timerBar.GetComponent<UISprite> ().fillAmount = singleQuestionTime <= 0 ? 0 : singleQuestionTime / EachQuestionTime;
				} else {
					singleQuestionTime += Time.deltaTime;
				}

			} 
		}

	}

	public void OnPracticeEnemyAttack() {
		StartCoroutine (RefillTimer ());
	}

	/// <summary>
	/// Each frame lerps the bar from its current fill toward full, by a factor rising from 0 to 1
	/// over the refill time, so the bar is full after about that many seconds.
	/// </summary>
	private IEnumerator RefillTimer() {
		float refilltime = (InGameSettings.sharedInstance ().questionDelaySecond + InGameSettings.sharedInstance ().questionShowDelaySecond * 2);
		float TweenedAmount = 0;
		while (TweenedAmount < 1f) {

			timerBar.GetComponent<UISprite> ().fillAmount = Mathf.Lerp (
				timerBar.GetComponent<UISprite> ().fillAmount,
				1f,
				TweenedAmount
			);
			TweenedAmount += Time.deltaTime * 1f/refilltime;
			yield return 1;
		}
	}

	/// <summary>
	/// Premium, non-trial and practice games go straight to the countdown. Non-premium trial play
	/// outside practice first waits out any pause, restarting the waiter so only one runs. It then
	/// enters SkillDescription and shows both description groups under a cover whose added click
	/// button ends the step.
	/// </summary>
	private void TrialSkillsDescriptionShown()
	{
		if (DataHelper.isPremiumPackageUnlock  ||
			(!DataHelper.isPremiumPackageUnlock && !DataHelper.isTrialPlay) ||
			DataHelper.CurrentPlayMode == "Practice")
		{
			OnTrialSkillDescribeCompleted();
		}
		else
		{
			if (currentGameState == GameState.Pause)
			{
				StopCoroutine("waitForPauseEndThenTrialSkillDescription");
				StartCoroutine("waitForPauseEndThenTrialSkillDescription");
				
				return;
			}


			changeGameState(GameState.SkillDescription);

			if (DataHelper.isPremiumPackageUnlock  ||
				(!DataHelper.isPremiumPackageUnlock && !DataHelper.isTrialPlay) ||
				DataHelper.CurrentPlayMode == "Practice")
			{
				OnTrialSkillDescribeCompleted();
			}
			else if (!DataHelper.isPremiumPackageUnlock && DataHelper.isTrialPlay)
			{
				PopupDialogController.sharedInstance().showCover();
				// A UIButton is added to the cover each time; TrialSkillsDescribeEnd destroys it
				// again.
				UIButton input = PopupDialogController.sharedInstance().CoverObject.gameObject.AddComponent<UIButton>();
				input.onClick.Add(new EventDelegate(TrialSkillsDescribeEnd));
				input.tweenTarget = null;

				redDescriptionGroup.gameObject.SetActive(true);
				blueDescriptionGroup.gameObject.SetActive(true);
			}
		}
	}

	IEnumerator waitForPauseEndThenTrialSkillDescription()
	{
		while (currentGameState == GameState.Pause) {
			yield return 1;
		}
		
		//Back to Normal
		TrialSkillsDescriptionShown();
	}

	/// <summary>
	/// Undoes the cover setup, then waits the cover's loading tween duration before moving on.
	/// </summary>
	private void TrialSkillsDescribeEnd()
	{
		Destroy(PopupDialogController.sharedInstance().CoverObject.gameObject.GetComponent<UIButton>());
		PopupDialogController.sharedInstance().closeCover();

		redDescriptionGroup.gameObject.SetActive(false);
		blueDescriptionGroup.gameObject.SetActive(false);
		
		OnTrialSkillDescribeEndActive();
		StartCoroutine("OnTrialSkillsDescriibeEnded");
	}

	IEnumerator OnTrialSkillsDescriibeEnded() {
		float time = PopupDialogController.sharedInstance().defaultLoadingTweenDuration;
		float count = 0;
		while (count < time) {
			count += Time.deltaTime;
			yield return 1;
		}
		// StartAnimation is restored unless play has already begun; the completion event then
		// starts the countdown.
		if (currentGameState != GameState.Playing) {
			changeGameState(GameState.StartAnimation);
		}
		
		OnTrialSkillDescribeCompleted();
	}

	/// <summary>
	/// Shows the stage label for the length of the countdown.
	/// </summary>
	private void CountDown()
	{
		//Time control handling
		countDownStageLabel.GetComponent<UILabel> ().text = stageLabel.text;
		countDownStageLabel.SetActive(true);
		StartCoroutine (StartCount ());
	}

	/// <summary>
	/// Waits 1 s, then raises OnStartCountDown for each value from startCountdownSec down to 1, one
	/// second apart; with 3 that gives 3, 2, 1 and then OnGameStart about 4 s after the start.
	/// </summary>
	IEnumerator StartCount() {
		yield return new WaitForSeconds (1f);
		int newTime = InGameSettings.sharedInstance().startCountdownSec;
		while (newTime > 0) {
			OnStartCountDown(newTime);
			newTime --;
			yield return new WaitForSeconds (1f);
		}
		countDownStageLabel.SetActive(false);
		OnGameStart();
	}

	/// <summary>
	/// Each TimeGrade factor, in order, removes one star while gameTime is over ExpectLevelTime
	/// plus enemy life × question time × factor, stopping at the first threshold not exceeded. For
	/// example, 8 s expected, enemy life 5, 10 s per question and factors 0.5 and 1 give thresholds
	/// of 33 s and 58 s, so 40 s of play costs one star.
	/// </summary>
	void EndGame(playerEnum player) { 
		for (int i = 0; i < InGameSettings.sharedInstance().TimeGrade.Length; i++) {
			if (gameTime > ExpectLevelTime + InitEnemyLife * EachQuestionTime * InGameSettings.sharedInstance().TimeGrade [i]) {
				levelGrade -= 1;
			} else {
				break;
			}
		}

		if (DataHelper.CurrentPlayMode == "Practice") {
			// A Blue win stores the grade as the record for the side played if it beats the stored
			// one; a Red win sets the grade to 0 before it is reported.
			if (player == playerEnum.Blue) {
				if (PlayerPrefs.GetString ("PlaySide", "Red").ToLower ().Equals ("red")) {
					if (PracticePageController.sharedInstance().GetPlayerRecord (PracticePageController.PracticeSide.Red, CurrentLevel.ToString ()) < levelGrade) {
						PracticePageController.sharedInstance().SetPlayerRecord (PracticePageController.PracticeSide.Red, CurrentLevel.ToString (), levelGrade);
					}
				} else {
					if (PracticePageController.sharedInstance().GetPlayerRecord (PracticePageController.PracticeSide.Blue, CurrentLevel.ToString ()) < levelGrade) {
						PracticePageController.sharedInstance().SetPlayerRecord (PracticePageController.PracticeSide.Blue, CurrentLevel.ToString (), levelGrade);
					}
				}
			} else if (player == playerEnum.Red) {
				levelGrade = 0;
			}

			MunerisController.sharedInstance ().ReportEvent (
				"Each Battle - Stage (" + PlayerPrefs.GetInt ("Level", 1).ToString () + ")",
				"Number of Stars",
				levelGrade.ToString()
			);
		} else {
			
			MunerisController.sharedInstance ().ReportEvent (
				"Each Battle - Mode (" + (DataHelper.CurrentPlayMode == "Custom" ? "Customize" : PlayerPrefs.GetInt ("Level", 1).ToString () + "star") + ")",
				"Total Questions of Game",
				answeredQuestionNum.ToString()
			);
		}

		// The end view appears 1.5 s after the state switches to EndAnimation.
		Invoke ("showEndEffect", 1.5f);

		changeGameState (GameState.EndAnimation);
	}
		

	void showEndEffect() {
		endgameView.SetActive(true);
	}
	/// <summary>
	/// Each player reports once per game end. When the summed reporters reach Both, OnGameWin fires
	/// only if the summed winners equal exactly Red (1) or Blue (2); onQuestionShown resets both
	/// sums.
	/// </summary>
	public void confirmGameWin(playerEnum player, playerEnum winner) {
		confirmedPlayer += (int)player;
		winPlayer += (int)winner;
		if (confirmedPlayer >= playerEnum.Both) {
			if (winPlayer == playerEnum.Blue || winPlayer == playerEnum.Red) {
				Debug.Log ("confirmGameWin" + confirmedPlayer);
				Debug.Log ("winner "+winPlayer);
				OnGameWin (winPlayer);
			}
		}
	}


	//Autoconfirm for each player
	public void onSkillSelected(playerEnum player) {
		// When the sum reaches Both, both panels slide out, the outline grows to 1.1× over 1.5 s
		// and the start animation state begins.
		skillSelected += (int)player;
		OnSkillSelectionUpdate ();
		if (skillSelected == playerEnum.Both) {
			redSkillSelection.slideOutPanel();
			blueSkillSelection.slideOutPanel();
			TweenScale.Begin(setSkillOutline, 1.5f, Vector3.one * 1.1f);
			changeGameState(GameState.StartAnimation);
		}

	}
	public void onSkillUnselected(playerEnum player) {
		// Subtracts the player's value so a later reselection can reach Both again.
		skillSelected -= (int)player;
		OnSkillSelectionUpdate ();
		//Unselected one player
	}

	public void onSetSkillFinished()
	{
	}
}
