/*
 * Runs one player's quiz panel from static events raised by GameController, BattleController and
 * AnimationController, subscribing in Awake and unsubscribing in OnDestroy. The first question
 * appears in place at once; each later one slides the label out, and iTween callbacks named by
 * string (shiftQuestionLabel, then shiftComplete) slide the new text in. Both paths re-enable
 * input and report OnQuestionShownAnimCompleted for this panelist. When skill selection ends, the
 * chosen skill buttons are moved into this panel's containers and kept in skillButtonList, which
 * enableInput, disableInput_Skill and skill recovery walk. Skills cast by the other player run
 * here as coroutines started by name, so a recast can stop the running one first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaySceneUI : MonoBehaviour
{
	public GameObject				UIcontainer;
	public GameController.playerEnum 	panelist;								// Which player is this panel is assigned to
	
	public Transform	questionStartTransform;								// The starting point of a question label. Question label will slide from this point to endpoint.
	public Transform 	questionEndTransform;								// The ending point of a question label. Question label will slide from startpoint to this point.
	public Transform	questionShowingTransform;							// The final 	point of a question label. Question label will stay at this point after sliding.
	public UILabel		questionLabel;										// Question label instance
	public UIButton		rebuildBtn;											// Button of '再構'
	public UIButton		trueBtn;											// Button of 'O'
	public UIButton		falseBtn;											// Button of 'X'
	
	public List<GameObject> skillButtonContainerList;							// A list that keeps the reference of the UI gameobjects that hold the skill buttons of this panel.
	private List<PlayerSkillButton> skillButtonList;							// A list that keeps the skill buttons moved into the skill button containers.
	public UILabel		countdownLabel;										// Countdown lable instance
	public PlaySceneSkillSelection skillSelectionPanel;						// skill selection scene's ui controller
	
	public GameObject	warningEffect;										// Container of the effect when answer is wrong
	public GameObject	endGameEffect;										// Container of the effect at the end of the game
	public GameObject	glassWindowEffect;
	public GameObject	correctReceivedEffect;
	public GameObject	correctEffect_parent;
	public GameObject	correctEffect;
	public GameObject   oppositeCorrectEffect;
	public GameObject	correctNotReceivedEffect;
	public GameObject practiceCorrectNotReceivedEffect;
	public GameObject	recoveryEffect;										// Container of the effect when skill is recovered
	/// <summary>
	/// Consecutive correct answers by this panel's player outside practice mode; a talk clip plays
	/// when it reaches 3, and it resets then and on any wrong answer.
	/// </summary>
	private int combleCount;
	
	/// <summary>
	/// While true, enableInput returns without enabling anything; lockPanel sets it and unlockPanel
	/// clears it.
	/// </summary>
	private bool	_isLock;															// True when the panel is locked. 
	/// <summary>
	/// Set by the one-argument onAnswerReceived and cleared when the question animation completes;
	/// unlockPanel re-enables input only while it is false.
	/// </summary>
	private bool	_isLoadingQuestion;													// Check whether a question is loading.
	public GameObject descriptionRoot;
	/// <summary>
	/// Digits 0–4 of the talk clips already played in this cycle; once it holds all five it is
	/// emptied and the cycle starts over.
	/// </summary>
	private string playedTalk = string.Empty;
	
	/// <summary>
	/// Sprite copies of trial skills drawn over descriptionRoot, destroyed in
	/// onTrialDescriptionEnd.
	/// </summary>
	private List<GameObject> tempSkills = new List<GameObject>();
	
	/// <summary>
	/// Counts swapOX runs since the last one finished; above 1 the buttons are already swapped, so
	/// the run does not swap them again.
	/// </summary>
	private int swapOX_runningNum = 0;
	
	/// <summary>
	/// Compared with the label TweenScale's from value to choose the direction of the first flip in
	/// reflectQuestion.
	/// </summary>
	private Vector3 resetReflect = Vector3.one;
	/// <summary>
	/// The label tween's duration read in Start; reflectQuestion shortens it while it runs and
	/// restores it afterwards.
	/// </summary>
	private float resetReflectDuration;
	
	#region Life Cycle
	void Awake()
	{
		// Practice mode hides the red panel and returns before subscribing, so that panel reacts
		// to no events, and Start does not run while it is inactive.
		if(panelist == GameController.playerEnum.Red && DataHelper.CurrentPlayMode == "Practice")
		{
			gameObject.SetActive(false);
			return;
		}
		
		GameController.OnTrialSkillDescribeEndActive 	+= onTrialDescriptionEnd;
		GameController.OnStartCountDown					+= onStartCountDown;
		GameController.OnGameWin						+= onGameWin;
		GameController.OnQuestionShown					+= showQuestion;
		GameController.OnAnswerReceived					+= onAnswerReceived;
		GameController.OnGameStart						+= onGameStart;
		AnimationController.OnStartAnimationFinished	+= onStartAnimationFinished;
		// Newly Added
		GameController.OnSwitchGameState				+= onSwitchGameState;
		GameController.OnWrongAnswerReceived			+= onWrongAnswerReceived;
		BattleController.OnUseSkill						+= onUseSkill;
		BattleController.OnPlayerSkillRecovered			+= onPlayerSkillRecovered;
		GameController.OnCorrectAnswerReceived			+= onCorrectAnswerReceived;
		// Created only after the early return, so it stays null on a hidden practice panel;
		// enableInput and disableInput_Skill check for that.
		skillButtonList									= new List<PlayerSkillButton>();
		
		_isLock = false;
	}
	
	void OnDestroy()
	{
		GameController.OnTrialSkillDescribeEndActive 	-= onTrialDescriptionEnd;
		GameController.OnStartCountDown					-= onStartCountDown;
		GameController.OnGameWin						-= onGameWin;
		GameController.OnQuestionShown					-= showQuestion;
		GameController.OnAnswerReceived					-= onAnswerReceived;
		GameController.OnGameStart						-= onGameStart;
		AnimationController.OnStartAnimationFinished	-= onStartAnimationFinished;
		GameController.OnWrongAnswerReceived			-= onWrongAnswerReceived;
		// Newly Added
		GameController.OnSwitchGameState				-= onSwitchGameState;
		BattleController.OnUseSkill						-= onUseSkill;
		BattleController.OnPlayerSkillRecovered			-= onPlayerSkillRecovered;
		GameController.OnCorrectAnswerReceived			-= onCorrectAnswerReceived;
	}

	#endregion
	
	#region Event Listeners
	/// <summary>
	/// Negative values are ignored; each other tick shows the number and scales the label from unit
	/// scale back to its current scale over 0.95 s.
	/// </summary>
	public void onStartCountDown( int second )
	{
		if(second >= 0)
		{
			countdownLabel.enabled = true;
			countdownLabel.text = second.ToString();
			iTween.ScaleFrom (countdownLabel.gameObject, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "time", .95f, "easetype", iTween.EaseType.easeInQuint));
		}
	}
	
	private void onGameWin( GameController.playerEnum player )
	{
		if( player == panelist )
			Debug.Log( player.ToString() + " Won!!!" );
	}
	
	private void onAnswerReceived( bool answer, GameController.playerEnum player ) {
	}

	/// <summary>
	/// An enabled label means a question is already on screen, so it slides out to
	/// questionEndTransform and the callback chain brings in the next one; a disabled label means
	/// the first question, which is shown directly.
	/// </summary>
	private void showQuestion()
	{
		Debug.Log("showQuestion");
		if( questionLabel.enabled ) {
			// The oncomplete callback is found by its name on this gameObject, so renaming
			// shiftQuestionLabel breaks the chain.
			iTween.MoveTo( questionLabel.gameObject, iTween.Hash("position", questionEndTransform, "time", InGameSettings.sharedInstance().questionShowDelaySecond, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "shiftQuestionLabel", "oncompletetarget", gameObject ) );


		} else {

			enableInput();
			
			questionLabel.enabled	= true;
			questionLabel.text		= QuestionController.sharedInstance().getQuestion();
			
			_isLoadingQuestion		= false;
			
			// Same completion report that shiftComplete makes on the sliding path.
			GameController.OnQuestionShownAnimCompleted( panelist );
		}
	}

	/// <summary>
	/// Jumps the label back to the start point, loads the current question text, then slides it to
	/// the showing point; shiftComplete runs when that move ends.
	/// </summary>
	private void shiftQuestionLabel()
	{
		questionLabel.transform.position = questionStartTransform.position;
		questionLabel.text = QuestionController.sharedInstance().getQuestion();
		iTween.MoveTo( questionLabel.gameObject, iTween.Hash("position", questionShowingTransform.position, "time", InGameSettings.sharedInstance().questionShowDelaySecond, "easetype", iTween.EaseType.easeInOutExpo, "oncomplete", "shiftComplete", "oncompletetarget", gameObject ) );
	}
	
	private void shiftComplete(){
		
		enableInput();
		_isLoadingQuestion = false;
		
		GameController.OnQuestionShownAnimCompleted( panelist );
	}
	
	/// <summary>
	/// Hides the countdown and turns on O/X and unused skill buttons, unless the panel is locked.
	/// </summary>
	private void onGameStart()
	{
		countdownLabel.enabled = false;
		enableInput();
	}
	
	/// <summary>
	/// Shows the panel; while the game is paused it defers to a coroutine, otherwise in trial mode
	/// it draws a copy of each of this panelist's trial skill sprites on the description layer.
	/// </summary>
	private void onStartAnimationFinished()
	{
		UIcontainer.SetActive(true);

		if(GameController.sharedInstance ().currentGameState == GameController.GameState.Pause) {
			// Stopped first so repeated calls during one pause leave a single waiting coroutine.
			StopCoroutine("waitForPauseEndThenTrialSkillDescription");
			StartCoroutine("waitForPauseEndThenTrialSkillDescription");
		} else {
			if(!DataHelper.isPremiumPackageUnlock && DataHelper.isTrialPlay)
			{
				// Bounded by both the container count and trialSkillChoice, with trialSkillDict
				// read by the same index i.
				for(int i = 0; i < skillButtonContainerList.Count && i<GameController.sharedInstance().trialSkillChoice; i++)
				{
					foreach(PlayerSkillButton v in skillSelectionPanel.skillButtonList)
					{
						if(v.skill == GameController.sharedInstance().trialSkillDict[i] && v.player == panelist)
						{
							// The button itself stays where it is; a plain sprite with the same
							// atlas, sprite name, size, position and scale stands in for it.
							GameObject temp_skill = NGUITools.AddChild(v.transform.parent.gameObject, new GameObject());
							temp_skill.transform.position = v.gameObject.transform.position;
							temp_skill.transform.localScale = v.gameObject.transform.localScale;
							temp_skill.AddComponent<UISprite>();
							temp_skill.GetComponent<UISprite>().atlas = v.GetComponent<UISprite>().atlas;
							temp_skill.GetComponent<UISprite>().spriteName = v.GetComponent<UISprite>().spriteName;
							temp_skill.GetComponent<UISprite>().SetDimensions(v.GetComponent<UISprite>().width, v.GetComponent<UISprite>().height);
							temp_skill.GetComponent<UISprite>().color = Color.white;
							// One above the loading cover's depth so the copy draws on top of that
							// cover.
							temp_skill.GetComponent<UISprite>().depth = PopupDialogController.sharedInstance().loadingCover.GetComponent<UISprite>().depth+1;
							// Setting transform.parent keeps the world position already copied
							// from the button.
							temp_skill.transform.parent = descriptionRoot.transform;
							temp_skill.layer = descriptionRoot.layer;
							tempSkills.Add(temp_skill);
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Polls once per frame until the state leaves Pause, then calls onStartAnimationFinished
	/// again, which checks the state once more.
	/// </summary>
	private IEnumerator waitForPauseEndThenTrialSkillDescription ()
	{
		while(GameController.sharedInstance().currentGameState == GameController.GameState.Pause)
		{
			yield return 1;
		}
		
		onStartAnimationFinished();
	}
	
	/// <summary>
	/// Clearing the list after destroying the copies keeps a later call from destroying them twice.
	/// </summary>
	private void onTrialDescriptionEnd()
	{
		for(int i = 0; i < tempSkills.Count; i++)
		{
			Destroy(tempSkills[i].gameObject);
		}
		tempSkills.Clear();
	}
	
	/// <summary>
	/// Moves the selected skill buttons into this panel when leaving SkillSelection, or in trial
	/// mode when entering StartAnimation.
	/// </summary>
	private void onSwitchGameState( GameController.GameState prev, GameController.GameState next) {
		
		bool isTrialMOdeOn = (!DataHelper.isPremiumPackageUnlock && DataHelper.isTrialPlay);
		
		// The second clause amounts to next == StartAnimation with trial mode on, because prev ==
		// SkillSelection is already covered by the first.
		if( prev == GameController.GameState.SkillSelection || (prev != GameController.GameState.SkillSelection && next == GameController.GameState.StartAnimation && isTrialMOdeOn)) {
			
			// With 3 containers and trialSkillChoice 2, trial mode handles i = 0 and 1; other
			// modes handle one button per container.
			for( int i = 0; isTrialMOdeOn? (i < skillButtonContainerList.Count && i < GameController.sharedInstance().trialSkillChoice) : (i < skillButtonContainerList.Count); i++ ) {
				
				PlayerSkillButton playerSkillButton = null;
				
				// Trial MODE directly catch from skillSelectionPanel
				if(isTrialMOdeOn) {
					foreach(PlayerSkillButton v in skillSelectionPanel.skillButtonList)
					{
						if(v.skill == GameController.sharedInstance().trialSkillDict[i] && v.player == panelist)
						{
							playerSkillButton = v;
							Destroy(v.GetComponent<SkillDragDropItem>());
							Debug.Log ("PLAYERSKILLBUTTON: " + playerSkillButton.transform.parent.gameObject.name + " " + panelist.ToString());
							break;
						}
					}
				} else {
					// Takes the first PlayerSkillButton under selection container i, inactive ones
					// included, and reports that skill as selected.
					playerSkillButton = skillSelectionPanel.skillContainerList[i].GetComponentsInChildren<PlayerSkillButton>(true)[0];
					MunerisController.sharedInstance().ReportEvent( "Game - Skills", "Skill Selection", playerSkillButton.skill.ToString());
				}
					
				Transform playerSkillButtonTransform = playerSkillButton.transform;
				// Reparented into this panel's container at the same index and centred on it.
				playerSkillButtonTransform.parent = skillButtonContainerList[i].transform;
				playerSkillButtonTransform.localPosition = Vector3.zero;
				
				// Kept disabled here; enableInput turns it on later unless its skill has been
				// used.
				skillButtonList.Add(playerSkillButton);
				playerSkillButton.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Any correct answer disables O/X on both panels; the answering panel shows the correct effect
	/// and counts combos, the other panel shows a notice for answerEffectDuration.
	/// </summary>
	private void onCorrectAnswerReceived( GameController.playerEnum player ) {
		
		disableInput();
        if(player == panelist)
        {

            showCorrectEffect();
            if (DataHelper.CurrentPlayMode != "Practice") {
                combleCount++;
                // On the third straight correct answer a clip index 0–4 not yet in playedTalk is
                // drawn by retrying: with playedTalk "0314" only 2 is accepted, the string becomes
                // "03142", and at length 5 it is emptied.
                if (combleCount == 3) {
	                 
					int randomSequence = 0;
					
					do 
					{
						randomSequence = Random.Range(0,5);
					} while (playedTalk.Contains(randomSequence.ToString()));
					
					playedTalk += randomSequence.ToString();
					
					if(playedTalk.Length == 5)
						playedTalk = string.Empty;
					
					
					// Clip names take the form "<player in lower case>_trashtalk_<index>".
					SoundController.sharedInstance().PlayTalk(player.ToString().ToLower() + "_trashtalk_" +randomSequence, false, 0.0f);
					SoundController.sharedInstance().FadeInOutSFXVolume(false, 0.4f, 1f);
                    combleCount = 0;
                }
            }
        } else {
            // notification
			if (DataHelper.CurrentPlayMode == "Practice") {
				practiceCorrectNotReceivedEffect.SetActive(true);
			} else {
            	correctNotReceivedEffect.SetActive(true);
			}
			Invoke("answerEffectEnd", InGameSettings.sharedInstance().answerEffectDuration);
        }
	}
	
	/// <summary>
	/// Checks the mode again to choose which notice to hide, rather than remembering which one was
	/// shown.
	/// </summary>
	private void answerEffectEnd()
	{
		if (DataHelper.CurrentPlayMode == "Practice") {
			practiceCorrectNotReceivedEffect.SetActive(false);
		} else {
			correctNotReceivedEffect.SetActive(false);
		}
	}
	
	/// <summary>
	/// In practice with PlaySide Red, the default when the key is unset, the opposite-side prefab
	/// is used; the instance is destroyed once its tween is done.
	/// </summary>
	private void showCorrectEffect()
	{
		GameObject obj = null;
		if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red") {
			obj = NGUITools.AddChild(correctEffect_parent, oppositeCorrectEffect);
		} else {
			obj = NGUITools.AddChild(correctEffect_parent, correctEffect);
		}
		
		StartCoroutine("onTweenDestroy",obj);
	}
	
	/// <summary>
	/// The instance needs a TweenAlpha on its root; this polls each fixed step until that component
	/// is disabled.
	/// </summary>
	private IEnumerator onTweenDestroy(GameObject obj)
	{
		while(obj.GetComponent<TweenAlpha>().enabled)
		{
			yield return new WaitForFixedUpdate();
		}
		Destroy(obj);
	}
	
	/// <summary>
	/// Outside practice the O/X buttons go off and the panel locks for panelLockDuration; in
	/// practice input stays on. The combo resets in both cases.
	/// </summary>
	private void onWrongAnswerReceived( GameController.playerEnum player ) {
        if( player == panelist)
        {
			if (DataHelper.CurrentPlayMode != "Practice") {
				disableInput();
	            lockPanel();
			}

            combleCount = 0;
        }
	}
	
	private void onAnswerReceived( GameController.playerEnum player ) {
		_isLoadingQuestion = true;
	}
	
	/// <summary>
	/// Only skills cast by the other player act on this panel; each lasts 10 game seconds, and
	/// stopping the named coroutine first makes a recast restart the effect rather than run two at
	/// once.
	/// </summary>
	private void onUseSkill( GameController.playerEnum player, GameController.PlayerSkill skill ) {
		
		bool IsPlayerInverted 	= (panelist == GameController.playerEnum.Blue && player == GameController.playerEnum.Red) || (panelist == GameController.playerEnum.Red && player == GameController.playerEnum.Blue);
		bool IsSamePlayer		= (panelist == player);
			
		if( IsPlayerInverted ) {

			Debug.Log( "Skill used: " + skill.ToString() );
			
			if( skill == GameController.PlayerSkill.ReflectQuestion ) {
				
				StopCoroutine( "reflectQuestion" );
				StartCoroutine( "reflectQuestion", 10 );
			
			} else if( skill == GameController.PlayerSkill.SwapOX ) {
				
				// A stopped swapOX never reaches its restore code, so swapOX_runningNum stays
				// raised and the new run does not swap the buttons a second time.
				StopCoroutine( "swapOX" );
				Debug.Log("swapOX " + swapOX_runningNum);
					
				StartCoroutine( "swapOX", 10 );
			
			} else if( skill == GameController.PlayerSkill.CrackScreen ) {
				
				StopCoroutine( "crackScreen" );
				StartCoroutine( "crackScreen", 10 );
				
			}
		}
		
	}
	
	/// <summary>
	/// Re-enables each used skill button with a shrink-in copy over it, and adds a recovery
	/// particle effect over every skill button, used or not.
	/// </summary>
	private void onPlayerSkillRecovered( GameController.playerEnum player ) {
		
		if( player == panelist ) {
			
			SoundController.sharedInstance().PlaySFX("skillRecovery_2", false, 0.0f);
			
			foreach( PlayerSkillButton playerSkillButton in skillButtonList ) {
				
				if(playerSkillButton.skillUsed) {
					playerSkillButton.skillUsed = false;
					playerSkillButton.GetComponent<UIButton>().isEnabled = true;
	
					// The copy has its button and collider off so it takes no clicks; it starts
					// invisible and grey, and its x and y scale grow by 1, e.g. from (1,1,1) to
					// (2,2,1), before shrinking to 1 over 0.7 s while fading to white.
					GameObject temp = NGUITools.AddChild( playerSkillButton.transform.parent.gameObject, playerSkillButton.gameObject );
					temp.GetComponentInChildren<UIButton>().enabled = false;
					temp.collider.enabled = false;
					temp.GetComponent<UISprite>().color = Color.grey;
					temp.GetComponent<UISprite>().alpha = 0;
					temp.transform.localScale += Vector3.right * 1f + Vector3.up * 1f;
					
					if(player == GameController.playerEnum.Red)
						temp.transform.localEulerAngles = Vector3.forward * 180;
					
								
					TweenAlpha.Begin( temp, 0.7f, 1f );
					TweenColor.Begin( temp, 0.7f, Color.white );
					// destoryRecoveryEffect is called by name with the copy as its parameter once
					// the scale finishes.
					iTween.ScaleTo (temp, iTween.Hash ("x", 1f, "y", 1f, "time", .7f, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "destoryRecoveryEffect", "oncompletetarget", gameObject, "oncompleteparams", temp));

				}
				
				GameObject tempRecovery = NGUITools.AddChild( playerSkillButton.transform.parent.gameObject, recoveryEffect );
				StartCoroutine("updateRecoverEffect", tempRecovery);
			}
		}
	}
	
	private void destoryRecoveryEffect(GameObject obj)
	{
		Destroy(obj);
	}
	
	/// <summary>
	/// Polls each fixed step until the root ParticleSystem reports stopped, then destroys it.
	/// </summary>
	private IEnumerator updateRecoverEffect(GameObject wave) {
		
		while(!wave.GetComponent<ParticleSystem>().isStopped)
		{
			yield return new WaitForFixedUpdate();
		}
		
		Destroy(wave);
	}
	
	/// <summary>
	/// Flips the question label with its TweenScale, repeats a back-and-forth flip every 2.5 game
	/// seconds while time remains, then plays it back with the saved duration.
	/// </summary>
	private IEnumerator reflectQuestion( float effectLength ) {
		
		// Reverse play ends at from and forward play ends at to; which one runs depends on whether
		// from equals unit scale.
		if(questionLabel.gameObject.GetComponent<TweenScale>().from != resetReflect)
		{
			questionLabel.gameObject.GetComponent<TweenScale>().Play(false);
		}
		else
		{
			questionLabel.gameObject.GetComponent<TweenScale>().Play();
		}
		float endTime 	= GameController.sharedInstance().gameTime + effectLength;
		float duration = 2.5f;
		float count = GameController.sharedInstance().gameTime + duration;
		
		// The label's own flip duration, kept from Start: a recast stops the last effect before it
		// could restore it.
		float startDuration = resetReflectDuration;
		// The first sound fires half the saved duration after the start, e.g. 0.5 s for a 1 s
		// tween, even though the tween now runs 0.75 s.
		float periodEndTime = GameController.sharedInstance().gameTime + startDuration / 2f;
		bool isPeriodSoundPlayed = false;
		questionLabel.gameObject.GetComponent<TweenScale>().duration = 0.75f;
		while( GameController.sharedInstance().gameTime < endTime ) {
			if(GameController.sharedInstance().gameTime >= periodEndTime && !isPeriodSoundPlayed)
			{
				SoundController.sharedInstance().PlaySFX("skillUse_ReflectQuestion_1", false, 0.0f);
				isPeriodSoundPlayed = true;
			}
			
			// A repeat starts only once the next 2.5 s mark has passed and a 0.75 s tween can
			// still finish before endTime: cast at time 0 for 10 s, repeats begin at 2.5, 5 and
			// 7.5 at the earliest.
			if(GameController.sharedInstance().gameTime >= count && GameController.sharedInstance().gameTime + questionLabel.gameObject.GetComponent<TweenScale>().duration < endTime)
			{
				Vector3 targetScale = questionLabel.gameObject.GetComponent<TweenScale>().from;
				questionLabel.gameObject.GetComponent<TweenScale>().Play(false);
				
				// Waits each fixed step until the label reaches from, then plays forward and waits
				// until it reaches to.
				while(questionLabel.gameObject.transform.localScale != questionLabel.gameObject.GetComponent<TweenScale>().from )
				{
					yield return new WaitForFixedUpdate();
				}
				
				questionLabel.gameObject.GetComponent<TweenScale>().Play();
				SoundController.sharedInstance().PlaySFX("skillUse_ReflectQuestion_2", false, 0.0f);
				
				while(questionLabel.gameObject.transform.localScale != questionLabel.gameObject.GetComponent<TweenScale>().to )
				{
					yield return new WaitForFixedUpdate();
				}
				
				count += duration;
			}
			yield return new WaitForFixedUpdate();
		}

		// Restores the saved duration and Once style, plays back toward from, and plays the sound
		// half that duration later.
		questionLabel.gameObject.GetComponent<TweenScale>().duration = startDuration;
		questionLabel.gameObject.GetComponent<TweenScale>().style = UITweener.Style.Once;
		questionLabel.gameObject.GetComponent<TweenScale>().Play(false);
		periodEndTime = GameController.sharedInstance().gameTime + startDuration/2f;
		while(GameController.sharedInstance().gameTime <= periodEndTime)
		{
			yield return 1;
		}
		SoundController.sharedInstance().PlaySFX("skillUse_ReflectQuestion_1", false, 0.0f);
		
		Debug.Log("IS REFLECT QUESTION STOP");
	}
	
	/// <summary>
	/// Swaps the O and X buttons' positions for effectLength game seconds, then puts them back.
	/// </summary>
	private IEnumerator swapOX( float effectLength ) {
		
		SoundController.sharedInstance().PlaySFX("skillUse_SwapOX", false, 0.0f);
		
		// if another player switch another OX, the switching will be stop until back to normal
		swapOX_runningNum++;         
		
		// temp is where trueBtn must return: its own position on a first cast, or on a recast,
		// with the buttons already swapped, the X button's position, which is the O button's
		// original spot.
		Vector3 temp = trueBtn.transform.localPosition;
		
		if(swapOX_runningNum > 1)
		{
			temp = falseBtn.transform.localPosition; 
		}
		else
		{
			trueBtn.transform.localPosition = falseBtn.transform.localPosition;
			falseBtn.transform.localPosition = temp;
		}
		
		float endTime 	= GameController.sharedInstance().gameTime + effectLength;
		
		while( GameController.sharedInstance().gameTime < endTime ) {
			yield return new WaitForFixedUpdate();
		}
		
		falseBtn.transform.localPosition = trueBtn.transform.localPosition;
		trueBtn.transform.localPosition = temp;
		
		// A recast stops the earlier effect before it counts itself off, so the one that ends
		// leaves none running.
		swapOX_runningNum = 0;
		
		Debug.Log("IS OS SWAPPED STOP");
	}
	
	private IEnumerator crackScreen( float effectLength ) {
		
		glassWindowEffect.SetActive(true);
		SoundController.sharedInstance().PlaySFX("skillUse_CrackScreen", false, 0.0f);
		float endTime 	= GameController.sharedInstance().gameTime + effectLength;
		
		while( GameController.sharedInstance().gameTime < endTime ) {
			yield return new WaitForFixedUpdate();
		}
		
		glassWindowEffect.SetActive(false);
	}
	#endregion
	
	#region Element Controllers
	/// <summary>
	/// Runs after Awake: buttons start disabled, the label starts hidden so the first showQuestion
	/// takes the direct path, and the tween duration is saved for reflectQuestion.
	/// </summary>
	void Start() {
		disableInput();
		disableInput_Skill();
		resetReflectDuration = questionLabel.gameObject.GetComponent<TweenScale>().duration;
		
		
		questionLabel.enabled		= false;
		
		// Without premium and without trial, or in practice, the skill containers and the rebuild
		// button are hidden.
		if((!DataHelper.isPremiumPackageUnlock && !DataHelper.isTrialPlay) || DataHelper.CurrentPlayMode == "Practice" ){
			foreach( GameObject skillButtonContainer in skillButtonContainerList ) {
				skillButtonContainer.SetActive(false);
			}
			rebuildBtn.gameObject.SetActive(false);
		}
		
		if(!DataHelper.isPremiumPackageUnlock && DataHelper.isTrialPlay)
		{
			// In trial mode hides the containers past trialSkillDict.Count: with 4 containers and
			// 2 trial skills, i runs 1 then 0 and hides indices 2 and 3.
			for(int i = skillButtonContainerList.Count-GameController.sharedInstance().trialSkillDict.Count-1; i>=0; i--)
			{
				skillButtonContainerList[skillButtonContainerList.Count-1-i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Does nothing while locked; otherwise enables O/X and each skill button whose skill is not
	/// used.
	/// </summary>
	public void enableInput() {
		if (_isLock) return;
		
		trueBtn.isEnabled 			= true;
		falseBtn.isEnabled 			= true;

        if (skillButtonList != null) {

            foreach (PlayerSkillButton playerSkillButton in skillButtonList)            {
                playerSkillButton.GetComponent<UIButton>().isEnabled = !playerSkillButton.skillUsed;
            }
        }
	}
	
	/// <summary>
	/// Only O/X are turned off; skill buttons keep their state.
	/// </summary>
	public void disableInput() {
		
		trueBtn.isEnabled 			= false;
		falseBtn.isEnabled 			= false;

	}

	public void disableInput_Skill() {
        if (skillButtonList != null) {
            foreach (PlayerSkillButton playerSkillButton in skillButtonList) {
                playerSkillButton.GetComponent<UIButton>().isEnabled = false;
            }
        }
	}
	
	/// <summary>
	/// unlockPanel is invoked by name after panelLockDuration.
	/// </summary>
	private void lockPanel(){
		
		_isLock = true;
		
		warningEffect.SetActive(true);
		
		Invoke("unlockPanel", InGameSettings.sharedInstance().panelLockDuration);
	}
	
	private void unlockPanel(){

		_isLock = false;
		
		warningEffect.SetActive(false);

        // While a new question is still loading, input stays off; the question's completion path
        // enables it instead.
        if (!_isLoadingQuestion) {
            enableInput();
        }
	}
	
	private void showEndEffect()
	{
	}
	#endregion
}
