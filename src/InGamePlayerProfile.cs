/*
 * Tracks one side's correct, wrong and recovery counts and its lives during a match by listening
 * to static GameController and BattleController events. The constructor resets the counters and
 * subscribes to those events. gameEnd must be called to unsubscribe, because otherwise the static
 * events keep calling this instance. A correct answer by this side ends the round; a correct
 * answer by the other side costs a life, and zero lives ends the game for the opponent.
 */
using System;
using UnityEngine;

public class InGamePlayerProfile
{
	public int totalCorrect { get; private set;}
	public int totalWrong { get; private set;}
	public int totalRecoveryUsed { get; private set;}
	public int currentlife { get; private set; }
	public int initLife{ get; private set; }
	private GameController.playerEnum player;

	// player with god mode
	public bool isInvincible;

	/// <summary>
	/// Static, so every profile shares this one event; each subscribed instance hears each
	/// invocation and filters on its own side.
	/// </summary>
	public static System.Action<GameController.playerEnum> WinPlayer;

	/// <summary>
	/// reset does not clear this flag, so win broadcasts keep counting across resets of the same
	/// instance.
	/// </summary>
	bool wasLastQuestion = false; 

	public InGamePlayerProfile(int initLife , GameController.playerEnum p)
	{
		this.player = p;
		reset(initLife);
		addListener();
	}

	public void gameEnd(){
		Debug.Log("---- REMOVE INGAMEPLAYERPRODILE");
		removeListener();
	}

	private void addListener(){
		GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
		GameController.OnWrongAnswerReceived += onWrongAnswerReceived;
		BattleController.OnPlayerRecovered += onRecover;
		GameController.OnGameWin += endGame;

		WinPlayer += broadcastWin;

	}

	private void removeListener(){
		GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
		GameController.OnWrongAnswerReceived -= onWrongAnswerReceived;
		BattleController.OnPlayerRecovered -= onRecover;
		GameController.OnGameWin -= endGame;
		WinPlayer -= broadcastWin;
	}

	public void reset(int initLife){
		totalRecoveryUsed = totalWrong = totalCorrect = 0;
		this.currentlife = this.initLife = initLife;
		isInvincible = false;
	}

	public string ToString(){
		return this.totalCorrect+","+this.totalWrong+","+this.totalRecoveryUsed;
	}

	/// <summary>
	/// Example: with initLife 3, currentlife 1 and amount 5, life becomes 6 and is clamped to 3; at
	/// full life the call changes nothing and is not counted.
	/// </summary>
	public void onRecover(GameController.playerEnum player , int amount){
		if(player == this.player)
		{
			if(currentlife<initLife)
			{
				totalRecoveryUsed++;
				currentlife = currentlife + amount;
				currentlife = Mathf.Min(currentlife,initLife);
			}
		}
	}

	public void endGame(GameController.playerEnum player){

		// In Practice mode stats are recorded only by the Blue profile, and only when the player
		// passed in is Blue. PlaySide then picks the red or blue track. A missing PlaySide reads
		// as an empty string, so nothing is recorded.
		if(DataHelper.CurrentPlayMode == "Practice"){

			// do save data only for red when player choose "red" practice mode and blue when blue side.

			if(player == GameController.playerEnum.Blue){
				if(this.player == GameController.playerEnum.Blue)
				{
					if(PlayerPrefs.GetString("PlaySide").ToLower().Equals("red")){
					// get the red track data
						DataHelper.totalCorrect_red = DataHelper.totalCorrect_red + this.totalCorrect;
						DataHelper.LocalCorrectData_red =  DataHelper.LocalCorrectData_red + this.totalCorrect;

						// The completed level only rises, using the stored Level, which defaults
						// to 1.
						if(DataHelper.RedCompletedLevel < PlayerPrefs.GetInt("Level",1))
							DataHelper.RedCompletedLevel = PlayerPrefs.GetInt("Level",1);

						AchievementController.sharedInstance().PostAchievements(GameController.playerEnum.Red);

					}else if(PlayerPrefs.GetString("PlaySide").ToLower().Equals("blue")){
					// get the blue track data
						DataHelper.totalCorrect_blue = DataHelper.totalCorrect_blue + this.totalCorrect;
						DataHelper.LocalCorrectData_blue =  DataHelper.LocalCorrectData_blue + this.totalCorrect;
						
						if(DataHelper.BlueCompletedLevel < PlayerPrefs.GetInt("Level",1))
							DataHelper.BlueCompletedLevel = PlayerPrefs.GetInt("Level",1);

						AchievementController.sharedInstance().PostAchievements(GameController.playerEnum.Blue);
					}
				}
			}
		}else{
			// Story Mode Day or Night	
			if(this.player == GameController.playerEnum.Red){
				// Outside Practice mode each profile adds to its own side's totals, whichever
				// player won.
				DataHelper.totalCorrect_red = DataHelper.totalCorrect_red + this.totalCorrect;
				DataHelper.LocalCorrectData_red =  DataHelper.LocalCorrectData_red + this.totalCorrect;
				AchievementController.sharedInstance().PostAchievements(GameController.playerEnum.Red);
				
			}else if(this.player == GameController.playerEnum.Blue){
				DataHelper.totalCorrect_blue = DataHelper.totalCorrect_blue + this.totalCorrect;
				DataHelper.LocalCorrectData_blue =  DataHelper.LocalCorrectData_blue + this.totalCorrect;
				AchievementController.sharedInstance().PostAchievements(GameController.playerEnum.Blue);
			}
		}
	}

	public void onCorrectAnswerReceived(GameController.playerEnum player)
	{
		
		if(player == this.player)
		{ 
			totalCorrect++;
			Debug.Log("totalCorrect" + totalCorrect);
			// This side's correct answer ends the round with no loser; lives stay the same, but
			// the zero-life check below still runs.
			GameController.OnGameEnd((player),GameController.playerEnum.None);
			
		}else{
			// I'm invincible, mod is on, dont decrease life
			if(isInvincible)
			{
				Debug.Log(player +" is Invincible");
				return;
			}
			// Example: with initLife 3, three correct opponent answers take life to 2, 1, then 0,
			// which calls OnGameEnd with this side and the opponent.
			currentlife--;
			Debug.Log ("currentlife--;" + currentlife);
		}
		
		if(currentlife == 0)
		{
			if(this.player == GameController.playerEnum.Blue)
			{
				GameController.OnGameEnd(this.player,GameController.playerEnum.Red);
			}else{
				GameController.OnGameEnd(this.player,GameController.playerEnum.Blue);
			}
		}
	}

	public void broadcastWin(GameController.playerEnum winner){
		if(winner == player)
		{
			// The first win broadcast for this side only sets the flag; the second one ends the
			// game.
			if(!wasLastQuestion){
				wasLastQuestion = true;
			}else{
				GameController.OnGameEnd(player,GameController.playerEnum.None);
			}
		}
	}

	public void onWrongAnswerReceived(GameController.playerEnum player)
	{
		if(player == this.player)
		{	
			totalWrong++;
		}
	}
}
