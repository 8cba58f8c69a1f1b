/*
 * Loads question lines for the current play mode on wake and serves them one at a time in response
 * to GameController's events. OnGameStart, and each correct answer after questionDelaySecond, lead
 * to GenerateQuestion. It waits until the game is Playing, draws a random unused line, stores its
 * question and true or false answer for getAnswer, and raises OnQuestionShown. OnGameWin stops any
 * further questions.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class QuestionController : MonoBehaviour {

	private static QuestionController _instance;

	/// <summary>
	/// Full pool for the mode; tempAvailableQuestions is the shrinking copy that questions are
	/// drawn from.
	/// </summary>
	private List<string> availableQuestions;
	private int lastQuestionNo;
	private List<string> tempAvailableQuestions;
	private string currentPlayMode;
	private int totalQuestionNo;
	private int generatedQuestionNum;


	private string currentQuestion;
	private bool currentAnswer;


	private string[] questionSetName = {"Addition", "Subtraction", "Multiplication", "Division"};

	private float currentLevelTime;
	private int playerLife;
	private int enemyLife;

	private int totalPracticeLevel = 1;
	private bool isGameEnd;

	public static QuestionController sharedInstance()
	{
		if (_instance == null)
			Debug.LogError ("QuestionController not Initialized");
		return _instance;
	}

	void Awake() {
		if (_instance != null)
			Debug.LogError ("Multiple QuestionController Instance");
		_instance = this;

		addListener ();

		currentPlayMode = DataHelper.CurrentPlayMode;
		availableQuestions = tempAvailableQuestions = new List<string> ();

		LoadFile ();

		lastQuestionNo = -1;
	}

	void OnDestroy() {
		removeListener();
	}

	private void addListener() {
		GameController.OnCorrectAnswerReceived += onAnswerReceived;
		GameController.OnGameStart += GenerateQuestion;

		GameController.OnGameWin += onGameWin;
	}

	private void removeListener() {
		GameController.OnCorrectAnswerReceived -= onAnswerReceived;
		GameController.OnGameStart -= GenerateQuestion;

		GameController.OnGameWin -= onGameWin;
	}

	public void onAnswerReceived(GameController.playerEnum player) {
		// Subscribed to correct answers only, so the next question comes questionDelaySecond after
		// the first correct answer.
		Invoke ("GenerateQuestion", InGameSettings.sharedInstance().questionDelaySecond);
	}

	public void onGameWin(GameController.playerEnum player) { 
		Debug.Log("QuestionController Process End");
		StopCoroutine ("WaitForContinue");
		// The flag makes any GenerateQuestion still pending from Invoke return without drawing.
		isGameEnd = true;
	}

	public string getQuestion() {
		return currentQuestion;
	}

	public bool getAnswer() {
		return currentAnswer;
	}

	// Use this for initialization
	void Start () {
	}

	private void LoadFile() {
		//Initialization
		//Custom Mode

		//Read File
		if (currentPlayMode == "Custom") {
			TextAsset data = Resources.Load(questionSetName[0]) as TextAsset;

			for (int i = 0; i < 4; i++) {
				data = Resources.Load(questionSetName[i]) as TextAsset;
				// A set is included only when its preference is exactly ON.
				if (PlayerPrefs.GetString (questionSetName[i]) == "ON") {
				
					// Each line is one question in the form "equation,answer"; empty lines, such as
					// after a trailing newline, are left out.
					availableQuestions.AddRange (data.text.Split (new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));
				}
			}
			totalQuestionNo = availableQuestions.Count;
			Shuffle (availableQuestions);
			tempAvailableQuestions = new List<string>(availableQuestions);
		}


		//Normal Mode
		if (currentPlayMode == "Normal") {
			int level = PlayerPrefs.GetInt ("Level", 1);
			Debug.Log ("Dev: Level "+level);
			for (int i = 1; i <= 4; i++) {
				// Only levels 1 to 4 have a file; any other level leaves the pool empty.
				if (level == i) {
					TextAsset data = (TextAsset)Resources.Load ("MathWarLevel"+i);
					availableQuestions.AddRange (data.text.Split (new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));
					break;
				}
			}
			totalQuestionNo = availableQuestions.Count;
			// A separate copy keeps removals from shrinking the full pool that refills come from.
			tempAvailableQuestions = new List<string>(availableQuestions);

		} 

		//Practice Mode
		if (currentPlayMode == "Practice") {
			int level = PlayerPrefs.GetInt ("Level", 1);
			TextAsset data = (TextAsset)Resources.Load ("PracticeLevels");
			// Uses row number level of PracticeLevels; every column from index 4 on names a
			// question file, Level plus that value, so a value of 3 loads Level3.
			string config = data.text.Split ('\n')[level];
			for (int i = 4; i < config.Split (',').Length; i++) {
				TextAsset questionFile = (TextAsset)Resources.Load ("Level" + config.Split (',')[i]);
				Debug.Log ("Level MathWarLevel" + data.text.Split ("\n"[0])[level].Split (',')[i]);
				availableQuestions.AddRange (questionFile.text.Split (new char[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));

			}
			totalQuestionNo = availableQuestions.Count;
			tempAvailableQuestions = new List<string>(availableQuestions);
		}

		Debug.Log ("totalQuestionNo "+totalQuestionNo);

		Debug.Log ("QUESTION LOAD COMPLETED");
	}

	/// <summary>
	/// Walks n down from the end of the list and swaps each slot with a random index from 0 to n
	/// inclusive.
	/// </summary>
	private void Shuffle(List<string> list)
	{
		System.Random rng = new System.Random();   
		int n = list.Count;   
		while (n > 1) {     
			n--;    
			int k = rng.Next(n + 1);    
			var value = list[k];    
			list[k] = list[n];     
			list[n] = value;   
		} 
	}


	//Each Level Available Question Selection
	private void GenerateQuestion () {
		if (isGameEnd) {
			return;
		}

		// When the game is not Playing, such as during a pause, a single poller is restarted and
		// draws once play resumes.
		if (GameController.sharedInstance().currentGameState != GameController.GameState.Playing) {
			Debug.Log ("Generate Waiting");
			StopCoroutine ("WaitForContinue");
			StartCoroutine ("WaitForContinue");
			return;
		}
		Debug.Log ("GenerateQuestion");

		// Range with ints excludes the upper bound, so every index of the pool can be drawn. The
		// pool must not be empty, and each line needs a comma, or the indexing fails.
		int questionNo = UnityEngine.Random.Range (0, tempAvailableQuestions.Count);
		string[] questionAndAnswer = tempAvailableQuestions [questionNo].Split (","[0]);

		currentQuestion = questionAndAnswer [0];
		// Any T in the answer field makes the answer true; anything else makes it false.
		if (questionAndAnswer [1].Contains ("T")) {//correct answer == true
			currentAnswer = true;
		} else {
			currentAnswer = false;
		}


		tempAvailableQuestions.RemoveAt (questionNo);

		// Once every line has been drawn, the pool is refilled, so repeats start only after a full
		// pass.
		if (tempAvailableQuestions.Count == 0) {//All used and start over
			tempAvailableQuestions = new List<string> (availableQuestions);
		} 
		GameController.OnQuestionShown ();
	}

	IEnumerator WaitForContinue () {
		while (GameController.sharedInstance().currentGameState != GameController.GameState.Playing) {
			yield return 1;
		}
		GenerateQuestion ();
	}

	private void GenerateQuestionAsset(int level, string operators, string questionNum)
	{
		//do nothing;
	}

}
