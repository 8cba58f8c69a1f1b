/*
 * Keeps the player's Google Play Games achievements in step with locally counted correct answers
 * for two sides, red and blue, and with the achievement list on screen. A single instance survives
 * scene loads and listens to GPGManager events: a successful sign-in sets the logged-in flag and
 * runs any action queued before sign-in, and sign-out or failure resets the state.
 * LoadAchievementMetadata fetches metadata and passes it to metadataLoaded. metadataLoaded
 * rebuilds the totals from the highest unlocked step of each side, marks the on-screen items, then
 * calls PostAchievements. PostAchievements unlocks every step the totals have reached and keeps
 * only the remainder above the highest step as the local count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AchievementController : MonoBehaviour
{
	#region Variable
	#region Class

	/// <summary>
	/// One achievement addressed by the local id that UnlockAchievementWithLocalId receives; of the
	/// console ids, only consoleId_ANDROID is sent to the plugin here.
	/// </summary>
	[Serializable]
	public class GameServiceAchievement
	{
		public enum Player
		{
			RED,
			BLUE,
			GENERAL,
		}
		public Player player;
		public string id;
		public string totalStep;
		public string consoleId_IPHONE;
		public string consoleId_ANDROID;

		public string consoleId_AMAZON;
	}

	/// <summary>
	/// One step threshold shared by both sides, each with its own console ids. totalStep goes
	/// through int.Parse, so it must hold integer text. The ANDROID ids are matched with Equals in
	/// PostAchievements, so they must not be null.
	/// </summary>
	[Serializable]
	public class AchievementPair
	{
		public string totalStep;
		
		public string consoleId_red_IPHONE;
		public string consoleId_red_ANDROID;
		public string consoleId_red_AMAZON;
		
		public string consoleId_blue_IPHONE;
		public string consoleId_blue_ANDROID;
		public string consoleId_blue_AMAZON;
	}
	#endregion 
	


	//singleton
	private static AchievementController _instance;

	public bool isDataLoading = false;

	private bool isLoggedIn;

	/// <summary>
	/// Static, so the id set by playerAuthenticated outlives this instance, and InitAchievements
	/// does not clear it.
	/// </summary>
	private static string ownerId;

	// show achievement localDataUI item by achieveid
	private Dictionary<string, GameObject> achieveItemDict;

	//achievement data 
	public List<GameServiceAchievement> constantAchievementDict;

	public List<AchievementPair> localAchievementDict;

	List<GPGAchievementMetadata> _achievementMetadata;

	public Action ActionBeforeAuthenticate;

	bool _hasAchievementData = false;

	public bool HasAchievementData
	{
		get
		{
			return _hasAchievementData;
		}
		set
		{
			_hasAchievementData = value;
		}
	}


	public AchievementUIView achievementUI;

	#endregion
	#region Loaded Events
	
	//find gameObject - achievementplugin
	void Awake()
	{	
		// A second copy passes its scene's achievementUI to the surviving instance before
		// destroying itself, so the kept controller always draws into the UI of the scene that was
		// loaded last.
		if (_instance != null)
		{
			Debug.LogWarning("Multiple AchievementController Instance");
			_instance.achievementUI = achievementUI;
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);

		addListener ();
	}

	void addListener()
	{
		//GPGManager
		GPGManager.authenticationSucceededEvent += playerAuthenticated;
		GPGManager.authenticationFailedEvent += playerFailedToAuthenticate;
		GPGManager.userSignedOutEvent += playerLoggedOut;
		GPGManager.reloadDataForKeySucceededEvent += LoadAchievementMetadata;
		GPGManager.reloadDataForKeyFailedEvent += metadataLoadFailed;
	}

	void removeListener()
	{
		//Achievement
		GPGManager.authenticationSucceededEvent -= playerAuthenticated;
		GPGManager.authenticationFailedEvent -= playerFailedToAuthenticate;
		GPGManager.userSignedOutEvent -= playerLoggedOut;
		GPGManager.reloadDataForKeySucceededEvent -= LoadAchievementMetadata;
		GPGManager.reloadDataForKeyFailedEvent -= metadataLoadFailed;
	}

	void OnDestroy()
	{
		removeListener();
	}

	/// <summary>
	/// Clears the metadata, the item map and the flags, including isLoggedIn, so callers that are
	/// signing in must set the flags again afterwards. It leaves metadataLoadTryTimes, ownerId and
	/// ActionBeforeAuthenticate alone.
	/// </summary>
	public void InitAchievements()
	{
		_achievementMetadata = new List<GPGAchievementMetadata>();
		achieveItemDict = new Dictionary<string, GameObject>();
		_hasAchievementData = false;
		isLoggedIn = false;
		isDataLoading = false;
		Debug.Log ("initAchievement Run");
	}
	#endregion


	#region PluginAPI
	#region GameServiceAPI

	public static AchievementController sharedInstance ()
	{
		if (_instance == null)
		{
			Debug.LogError("Achievement Conroller not Initialized");
		}
		return _instance;
	}
	
	public bool isEnable
	{
		get
		{
			return isLoggedIn;
		}
	}
	
	public string OwnerId
	{
		get
		{
			return ownerId;
		}
	}
	
	public void AuthenticatePlayer ()
	{
		PlayGameServices.authenticate();
		Debug.Log ("--- PlayGameServices.authenticate(); ---");
	}

	/// <summary>
	/// Asks the plugin directly, whereas isEnable returns the flag kept by the authentication
	/// events, and the two can differ until an event arrives.
	/// </summary>
	public bool isSignedIn()
	{
		return PlayGameServices.isSignedIn();
	}

	/// <summary>
	/// load the AchievementMetadata.
	/// </summary>
	public void LoadAchievementMetadata(string message = null)
	{
		// The message argument is ignored, so this can serve as the handler for
		// reloadDataForKeySucceededEvent. With no achievementUI, nothing is fetched and
		// isDataLoading stays true.
		isDataLoading = true;
		if (achievementUI != null)
		{
			Debug.Log ("LoadAchievementMetadata");
			// The loading popup opens before metadataLoaded runs, so a successful load closes it;
			// otherwise it closes after its 10 second timeout.
			PopupDialogController.sharedInstance ().showLoading (10f);
			metadataLoaded(PlayGameServices.getAllAchievementMetadata());
		}
	}

	public void showGameServiceAchievement()
	{
		if (isEnable == false)
		{
			// The callback is stored before authenticate starts, so the achievements screen opens
			// once the player is signed in, not before.
			ActionBeforeAuthenticate = showGameServiceAchievement;
			AuthenticatePlayer();
			return;
		}
		PlayGameServices.showAchievements();
	}

	/// <summary>
	/// Scans the fetched metadata for ids listed for the given side and unlocks each step the
	/// side's running total has reached. It then sets the side's local count to the total minus the
	/// highest step reached, so the local value holds only the progress beyond the last unlocked
	/// step. When the player is not signed in, it returns before touching either count.
	/// </summary>
	public void PostAchievements(GameController.playerEnum player)
	{
		if (isEnable == false)
		{
			return;
		}
		
		Debug.Log("---- PostAchievements CAlled ----");

		int maxReachedStep_red =0;
		int maxReachedStep_blue =0;
		foreach(GPGAchievementMetadata data in _achievementMetadata){
			// These checks skip metadata whose id is not in the local list for either side, so the
			// inner loops only run for known achievements.
			bool findRedIdInList = localAchievementDict.Any(a=>a.consoleId_red_ANDROID.Equals(data.achievementId));
			bool findBlueIdInList = localAchievementDict.Any(a=>a.consoleId_blue_ANDROID.Equals(data.achievementId));
			if( (player == GameController.playerEnum.Red) && (findRedIdInList == true)){
				foreach(AchievementPair pair in localAchievementDict){
					
					// A metadata id matches at most one pair per side, so the loop breaks after
					// the first unlock.
					if (data.achievementId == pair.consoleId_red_ANDROID && DataHelper.totalCorrect_red >= int.Parse ( pair.totalStep))
					{
						UnlockAchievement(data.achievementId);
						if( maxReachedStep_red < int.Parse ( pair.totalStep)){
							maxReachedStep_red = int.Parse ( pair.totalStep);
						}
						break;
					}
				}
			}
			else if((player == GameController.playerEnum.Blue) && (findBlueIdInList == true)){
				foreach(AchievementPair pair in localAchievementDict){
					
					if (data.achievementId == pair.consoleId_blue_ANDROID && DataHelper.totalCorrect_blue >= int.Parse ( pair.totalStep))
					{					
						UnlockAchievement(data.achievementId);
						if( maxReachedStep_blue < int.Parse ( pair.totalStep)){
							maxReachedStep_blue = int.Parse ( pair.totalStep);
						}
						break;
					}
				}
			}

		}

		//重置local architecive correct 的值
		if(player == GameController.playerEnum.Red){
			// Example: steps 10, 50 and 100 with totalCorrect_red 57 unlock 10 and 50, so
			// maxReachedStep_red is 50 and LocalCorrectData_red becomes 7. With no step reached it
			// stays at the full total.
			DataHelper.LocalCorrectData_red = DataHelper.totalCorrect_red - maxReachedStep_red;
		}
		if(player == GameController.playerEnum.Blue){
			DataHelper.LocalCorrectData_blue = DataHelper.totalCorrect_blue - maxReachedStep_blue;
		}
		Debug.Log ("-- LOCAL CORRECT DATA --"+ DataHelper.LocalCorrectData_red + " " + DataHelper.LocalCorrectData_blue);
		
	}

	public void PostAchievement (string identifier, float value)
	{
		bool contain = false;
		float safeValue = 0;

		if (contain)
		{
			Debug.Log ("sending percentComplete: " + safeValue);
		}
		else
		{
			Debug.Log ("identifier not found in _achievementMetadata.");
		}
	}
	
	/// <summary>
	/// The second argument of false is passed for every unlock in this class.
	/// </summary>
	public void UnlockAchievement (string identifier)
	{
		if (isEnable == false)
		{
			return;
		}
		PlayGameServices.unlockAchievement (identifier, false);
	}

	public void UnlockAchievementWithLocalId (string id)
		{
			if (isEnable == false)
			{
				return;
			}
			// The loop does not stop at a match, so every entry that shares the local id is
			// unlocked.
			foreach( GameServiceAchievement aData in constantAchievementDict)
			{
				if( aData.id == id){					
					PlayGameServices.unlockAchievement (aData.consoleId_ANDROID, false);
				}
			}
		}
	public void resetAchievement()
	{

	}

	//event listener
	private void playerAuthenticated (string param = "")
	{

		InitAchievements ();

		// isLoggedIn is set before the queued action runs, so showGameServiceAchievement sees
		// isEnable true and shows the screen instead of queueing itself and authenticating again.
		isLoggedIn = true;
		isDataLoading = true;
		Debug.Log ("-- playerAuthenticated --");
		if (ActionBeforeAuthenticate != null)
		{
			ActionBeforeAuthenticate();
			ActionBeforeAuthenticate = null;
		}
		// An empty param skips the owner id, which is the path taken on a login state change.
		if(param != string.Empty)
		{
			ownerId = param;
			Debug.Log ("-- playerAuthenticated w/ ownerId -- : " + ownerId);
		}
	}
	
	private void playerFailedToAuthenticate (string error)
	{
		// Dropping the queued action means a later successful sign-in does not open the
		// achievements screen on its own.
		ActionBeforeAuthenticate = null;
		InitAchievements ();
		isLoggedIn = false;
		isDataLoading = false;
		Debug.Log ("-- playerFailedToAuthenticate --" + error);
	}
	
	private void playerLoggedOut ()
	{

		InitAchievements ();
		isLoggedIn = false;
		isDataLoading = false;
		Debug.Log ("-- playerLoggedOut --");
	}
	
	/// <summary>
	/// Maps a player response to the same handlers the GPGManager events use, with the player id
	/// becoming ownerId.
	/// </summary>
	private void playerRequestCompleted (AGSRequestPlayerResponse response)
	{
		if (response.IsError())
		{
			playerFailedToAuthenticate(response.error);
		}
		else
		{
			playerAuthenticated(response.player.playerId);
		}
	}
	
	private void playerLoginStateChange (bool state)
	{
		if (state == true)
		{
			playerAuthenticated (string.Empty);
			return;
		}
		
		playerLoggedOut ();
	}
	//temp test
	[ContextMenu("Fill Achievements")]
	public void debugSetAchieve()
	{
	}
	//call by SC when data load finish
	void metadataLoaded(List<GPGAchievementMetadata> achievementMetadata)
	{
		isDataLoading = true;
		_achievementMetadata = achievementMetadata;
		_hasAchievementData = _achievementMetadata != null && _achievementMetadata.Count > 0;
		Debug.Log("----- metadataLoaded Called -----");
		// Fewer than nine entries, or a null list, is treated the same as no data and goes to the
		// retry branch.
		if ((_hasAchievementData == true) && (_achievementMetadata.Count >= 9))
		{
			metadataLoadTryTimes = 0;
			
			Debug.Log("GPGSAchievement Loaded");
			
			// Sorts by step in descending order, for example 10, 100, 50 becomes 100, 50, 10, so
			// the largest unlocked step of each side is met first.
			localAchievementDict.Sort(delegate(AchievementPair data1, AchievementPair data2) {
				return (-1) * int.Parse(data1.totalStep).CompareTo(int.Parse(data2.totalStep));
				});

			achieveItemDict = new Dictionary<string, GameObject>();
			int highestUnlockedRedStep = 0;
			int highestUnlockedBlueStep =0;
			GameObject achieveItemObj = null;
			// Builds one UI item per distinct totalStep. The red and blue ids of a pair share that
			// item, and each item is keyed by the step text.
			for (int i = 0; i < localAchievementDict.Count;i ++)
			{
				AchievementPair achievement = localAchievementDict[i];
				foreach (GPGAchievementMetadata metadata in achievementMetadata)
				{
					Debug.Log("-- loop: "+ metadata.achievementId + " "+ metadata.name);
					achieveItemObj = null;
					if ((metadata.achievementId == achievement.consoleId_red_ANDROID ) || (metadata.achievementId == achievement.consoleId_blue_ANDROID ))
					{
						Debug.Log("GPGSAchievement " + metadata.achievementId + " " + metadata.name + " " + metadata.state);

						if(achieveItemDict.Count == 0)
						{
							if( achievementUI != null)
							{
								// The child index is the count of items made so far, so the nth
								// distinct step takes the nth child of localReachPoints, which
								// needs at least as many children as there are steps.
								achieveItemDict.Add(achievement.totalStep, achieveItemObj = achievementUI.localReachPoints.transform.GetChild(achieveItemDict.Count).gameObject);
								achieveItemObj.GetComponent<AchievementItem>().InitItem(achievement.totalStep , false);
							}
							else
							{
								achieveItemDict.Add(achievement.totalStep, new GameObject());
							}
						}
						else if(achieveItemDict.Keys.Any(key => key.Equals(achievement.totalStep.ToString())) == false)
						{
							if( achievementUI != null)
							{
								achieveItemDict.Add(achievement.totalStep, achieveItemObj = achievementUI.localReachPoints.transform.GetChild(achieveItemDict.Count).gameObject);
								achieveItemObj.GetComponent<AchievementItem>().InitItem(achievement.totalStep , false);
							}
							else
							{
								achieveItemDict.Add(achievement.totalStep, new GameObject());
							}
						}
						else
						{
							// The step already has an item, so the existing object is found by its
							// position in the dictionary and reused for this side.
							if( achievementUI != null)
							{
								for(int index =0 ;index< achieveItemDict.Count;index ++)
								{
									if(achieveItemDict.Keys.ToList()[index].Equals(achievement.totalStep))
									{
										achieveItemObj = achieveItemDict.Values.ToList()[index];
										break;
									}
								}
							}
						}
						
						
						// State 0 is handled as unlocked. Because the steps run from high to low
						// and each must exceed the side's current best, only the highest unlocked
						// item of each side is marked completed.
						if (metadata.state == 0)
						{
						
							int stepCount = int.Parse(achievement.totalStep);
							//red
							if(metadata.achievementId == achievement.consoleId_red_ANDROID && stepCount> highestUnlockedRedStep){
								highestUnlockedRedStep = stepCount;
								if( achievementUI != null)
								{
									achieveItemObj.GetComponent<AchievementItem>().setCompleted("red");
								}
							}//blue 
							else if(metadata.achievementId == achievement.consoleId_blue_ANDROID && stepCount> highestUnlockedBlueStep){
								highestUnlockedBlueStep = stepCount;
								if( achievementUI != null)
								{
									achieveItemObj.GetComponent<AchievementItem>().setCompleted("blue");
								}
							}

						}	
					}
					
				}

				
			}

			Debug.Log ("-- LOCAL CORRECT DATA --"+ DataHelper.LocalCorrectData_red + " " + DataHelper.LocalCorrectData_blue);
			// Example: LocalCorrectData_red 7 and highest unlocked red step 50 give
			// totalCorrect_red 57, which PostAchievements then splits back into 50 plus 7.
			DataHelper.totalCorrect_red = DataHelper.LocalCorrectData_red + highestUnlockedRedStep;
			DataHelper.totalCorrect_blue = DataHelper.LocalCorrectData_blue + highestUnlockedBlueStep;

			Debug.Log ("-- TOTAL CORRECT DATA --"+ DataHelper.totalCorrect_red + " " + DataHelper.totalCorrect_blue);

			isDataLoading = false;
			PopupDialogController.sharedInstance ().closeLoading ();

			// Both sides are posted from the totals just rebuilt, which also writes their local
			// counts again.
			PostAchievements(GameController.playerEnum.Blue);
			PostAchievements(GameController.playerEnum.Red);
			
			if(achievementUI.isShowing){
				achievementUI.LoadLocalDataToUI();
			}
		}
		else
		{//no data refetch
			Debug.Log("---- DONT HAVE METADATA "+ metadataLoadTryTimes+" ----");
			// The count starts at 0 and goes up on each miss, so up to five further loads are
			// scheduled 2 seconds apart. After that the loading popup is closed and loading stops.
			if( metadataLoadTryTimes <= 4){
				metadataLoadTryTimes++;
				CancelInvoke("LoadAchievementMetadata");
				Invoke("LoadAchievementMetadata", 2);
			}else{
				isDataLoading = false;			
				PopupDialogController.sharedInstance ().closeLoading ();
			}
		}
	}
	
	/// <summary>
	/// Also closes the loading popup that LoadAchievementMetadata opened, so it does not wait for
	/// its timeout.
	/// </summary>
	void metadataLoadFailed(string error)
	{
		_hasAchievementData = false;
		isDataLoading = false;
		PopupDialogController.sharedInstance ().closeLoading ();
		Debug.Log("GPGAchievementMetadata Failed: " + error);
	}
	#endregion/* GameServiceAPI */
	#endregion/* PluginAPI */
	int metadataLoadTryTimes =0;
}
