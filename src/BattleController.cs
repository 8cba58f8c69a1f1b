/*
 * Sets up a two-sided battle and turns game events into orders that a battlefield plays out. Start
 * builds a life profile for each side, fills troop id lists until the troops' HP covers that life,
 * and hands the result to the battlefield. A correct answer becomes an "attack" order from the
 * answering side's available troop to the other side's. The Shield skill runs a coroutine that
 * issues "turnon", waits, and then issues "turnoff". While it runs, the profile's isInvincible
 * flag redirects attacks onto the shield troop. Every order is added to the battlefield data
 * before handleAttackOrder runs it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class BattleController : MonoBehaviour
{
    // instance
    static private BattleController _instance = null;

    // static event
    public static System.Action<GameController.playerEnum, GameController.PlayerSkill> OnUseSkill;
    /// <summary>
    /// Raised directly by onUseSkill with a restored amount, so at least one subscriber must exist
    /// when AddLife is used.
    /// </summary>
    public static System.Action<GameController.playerEnum, int> OnPlayerRecovered;
    public static System.Action<GameController.playerEnum> OnPlayerSkillRecovered;
    /// <summary>
    /// Raised for the Shield skill and handled by this class through onPlayerInvincible; the float
    /// is measured in the same units as GameController.gameTime.
    /// </summary>
    public static System.Action<GameController.playerEnum, float> OnPlayerInvincible;
    /// <summary>
    /// Raised 0.4 after the end-game animation, and only when EndAnimation's rating conditions
    /// hold; it is called without a null check.
    /// </summary>
    public static System.Action OnEndGameProcess;

    // public
    public PlaySceneBattlefield battlefield;
    public List<MapObject> mapList;
    public List<TroopObject> blueTroopList;
    public List<TroopObject> redTroopList;

    public ShieldObject redShield;
    public ShieldObject blueShield;

    // private
    private BattleFieldData currentBattlefieldData;

    public static BattleController sharedInstance()
    {
        if (_instance == null)
        {
            Debug.LogWarning("BattleController not Initialized");
        }
        return _instance;
    }

    void Awake()
    {
        // singleton instance
        if (_instance != null)
        {
            Debug.LogWarning("Multiple BattleController Instance");
        }
        _instance = this;


        // add event listener
        addListener();
    }

    void OnDestroy()
    {
        // remove event listener
        removeListener();
		// Profiles are null if Start never ran, so each one gets gameEnd only when it exists.
		if (blueProfile != null)
			blueProfile.gameEnd();
		
		blueProfile=null;
		
		if (redProfile != null)
			redProfile.gameEnd();
		
		redProfile = null;
        currentBattlefieldData = null;
        Debug.Log("--BATTLE CONTROLLER OnDestroy--");
    }

	public InGamePlayerProfile redProfile { get; set; }
	public InGamePlayerProfile blueProfile { get; set; }

    // Use this for initialization
    void Start()
    {
        // generate player profile;

        if (DataHelper.CurrentPlayMode == "Practice")
        {
            // In Practice, the red side starts with the enemy life and the blue side with the
            // player life from GameController.
            redProfile = new InGamePlayerProfile(GameController.sharedInstance().InitEnemyLife, GameController.playerEnum.Red);
            blueProfile = new InGamePlayerProfile(GameController.sharedInstance().InitPlayerLife, GameController.playerEnum.Blue);
        }
        else
        {
            // In other modes both sides get the same life: the stored QuestionNo preference, or 10
            // when it is unset.
            redProfile = new InGamePlayerProfile(PlayerPrefs.GetInt("QuestionNo", 10), GameController.playerEnum.Red);
            blueProfile = new InGamePlayerProfile(PlayerPrefs.GetInt("QuestionNo", 10), GameController.playerEnum.Blue);
        }

        currentBattlefieldData = new BattleFieldData();

        // add MapDataand InitTroopData to currentBattlefieldData;
        generateMap();
        // Order matters here: generateTroops reads the profiles' initLife, so the profiles must
        // already exist, and initBattleField needs both the map and the troops in
        // currentBattlefieldData.
        generateTroops();

        // init BattleField
        initBattleField();

        Debug.Log("BATTLECONTROLLER START END");
    }

    // function
    void generateMap()
    {
        // choose and generate MapData
        // now only on map available
        currentBattlefieldData.mapId = 0;
    }


    /// <summary>
    /// Each side's life is converted into a troop id list by repeating whole passes over that
    /// side's troop objects. Each pass adds every troop id and subtracts its initHP, until the life
    /// drops to zero or below. For example, life 10 with three troops of HP 2 ends after two passes
    /// at -2 and yields six ids. The loop ends only if the list's initHP values sum to more than
    /// zero.
    /// </summary>
    void generateTroops()
    {
        TroopInfo redTroopInfo = new TroopInfo();
        TroopInfo blueTroopInfo = new TroopInfo();



        int initLife = redProfile.initLife;
        // In Practice with PlaySide "Red", the sides are swapped: the red troop objects fill
        // blueTroopInfo, and the loop is sized by the blue profile's life. The second loop mirrors
        // this.
        if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
        {
            initLife = blueProfile.initLife;
        }

        while (initLife > 0)
        {
            foreach (TroopObject troop in redTroopList)
            {
                if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
                {
                    blueTroopInfo.troopIdList.Add(troop.troopId);
                }
                else
                {
                    redTroopInfo.troopIdList.Add(troop.troopId);
                }
                initLife -= troop.initHP;
            }
        }

        // Mirror of the first loop: blue troop objects are sized by blue life, or by red life and
        // written into redTroopInfo when Practice plays the red side.
        initLife = blueProfile.initLife;
        if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
        {
            initLife = redProfile.initLife;
        }

        while (initLife > 0)
        {
            foreach (TroopObject troop in blueTroopList)
            {
                if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
                {
                    redTroopInfo.troopIdList.Add(troop.troopId);
                }
                else
                {
                    blueTroopInfo.troopIdList.Add(troop.troopId);
                }

                initLife -= troop.initHP;
            }
        }

        currentBattlefieldData.initRedTroop = redTroopInfo;
        currentBattlefieldData.initBlueTroop = blueTroopInfo;
    }

    void initBattleField()
    {
        battlefield.init(currentBattlefieldData);
    }



    // Event Handler
    void addListener()
    {
        OnUseSkill += onUseSkill;
        OnPlayerInvincible += onPlayerInvincible;
        GameController.OnCorrectAnswerReceived += onCorrectAnswerReceived;
        AnimationController.OnEndGameAnimationFinished += EndAnimation;
    }

    void removeListener()
    {
        OnUseSkill -= onUseSkill;
        OnPlayerInvincible -= onPlayerInvincible;
        GameController.OnCorrectAnswerReceived -= onCorrectAnswerReceived;
        AnimationController.OnEndGameAnimationFinished -= EndAnimation;
    }

    /// <summary>
    /// The rating prompt fires only outside Practice, when prompting is allowed and both sides
    /// answered at least once. The lower score divided by the higher one must also exceed
    /// rateusPromoteRatio. For example, red 8 and blue 6 give 0.75, which passes a ratio of 0.7. A
    /// tie matches neither branch, so nothing happens.
    /// </summary>
    void EndAnimation()
    {
        if (DataHelper.CurrentPlayMode != "Practice" && DataHelper.CanShowRatingPromote)
        {
            if (redProfile.totalCorrect != 0 && blueProfile.totalCorrect != 0)
            {
                if (
                    (redProfile.totalCorrect > blueProfile.totalCorrect && (float)blueProfile.totalCorrect / (float)redProfile.totalCorrect > InGameSettings.sharedInstance().rateusPromoteRatio) ||
                    (blueProfile.totalCorrect > redProfile.totalCorrect && (float)redProfile.totalCorrect / (float)blueProfile.totalCorrect > InGameSettings.sharedInstance().rateusPromoteRatio)
                    )
                {
                    // Invoke looks the method up by its name string, so renaming
                    // BeginEndGameProcess stops this call without a compile error.
                    Invoke("BeginEndGameProcess",0.4f);
                }
            }
        }
    }

    void BeginEndGameProcess()
    {
        OnEndGameProcess();

    }

    public void onUseSkill(GameController.playerEnum player, GameController.PlayerSkill skill)
    {
        if (skill == GameController.PlayerSkill.AddLife)
        {
            // Unity's integer Random.Range excludes the upper bound, so the recovered amount is 1,
            // 2 or 3.
            OnPlayerRecovered(player, UnityEngine.Random.Range(1, 4));
            SoundController.sharedInstance().PlaySFX("skillUse_AddLife", false, 0.8f);
        }
        else if (skill == GameController.PlayerSkill.Shield)
        {
            OnPlayerInvincible(player, 5f);
        }
    }

    public void onPlayerInvincible(GameController.playerEnum player, float effectLength)
    {
        StartCoroutine(playerInvincible(player, effectLength));
    }

    /// <summary>
    /// Both sides' available troop ids are fetched up front; the answering side's troop becomes the
    /// attacker and the other side's troop the target. A player that is neither Blue nor Red leaves
    /// both ids unset.
    /// </summary>
    public void onCorrectAnswerReceived(GameController.playerEnum player)
    {
        AttackOrder order = new AttackOrder(GameController.sharedInstance().gameTime);

        order.action = "attack";
        string blueTroopId = battlefield.getAvailableBattleTroopId(GameController.playerEnum.Blue);
        string redTroopId = battlefield.getAvailableBattleTroopId(GameController.playerEnum.Red);
        if (player == GameController.playerEnum.Blue)
        {
            order.activeSubjectId = blueTroopId;
            order.passiveObjectId = redTroopId;
        }
        else if (player == GameController.playerEnum.Red)
        {
            order.activeSubjectId = redTroopId;
            order.passiveObjectId = blueTroopId;
        }
        currentBattlefieldData.addOrder(order);

        handleAttackOrder(order);
    }

    public IEnumerator playerInvincible(GameController.playerEnum player, float effectLength)
    {

        InGamePlayerProfile profile = null;
        AttackOrder order = new AttackOrder(GameController.sharedInstance().gameTime);

        TroopObject shield = null;
        SoundController.sharedInstance().PlaySFX("skillUse_Shield_1", false, 0);
        if (player == GameController.playerEnum.Blue)
        {
            profile = blueProfile;
            order.activeSubjectId = "shield_blue_1";
            shield = this.battlefield.getTroopById("shield_blue_1");
            shield.OnEnterBattleField();
        }
        else if (player == GameController.playerEnum.Red)
        {
            profile = redProfile;
            order.activeSubjectId = "shield_red_1";
            shield = this.battlefield.getTroopById("shield_red_1");
            shield.OnEnterBattleField();
        }
        // The flag is set before the turnon order runs, so any attack during the shield period is
        // redirected by handleAttackOrder to this side's shield troop.
        profile.isInvincible = true;
        order.action = "turnon";
        currentBattlefieldData.addOrder(order);
        handleAttackOrder(order);

        float endTime = GameController.sharedInstance().gameTime + effectLength;

        // Waits at least effectLength, and longer while the shield is still BeingHit or Dying, so
        // turnoff does not interrupt a hit in progress. For example, a shield started at gameTime
        // 12 with length 5 ends at 17 or later. The condition is checked once per fixed update.
        while (GameController.sharedInstance().gameTime < endTime || (shield.currentState == TroopObject.State.BeingHit || shield.currentState == TroopObject.State.Dying))
        {
            yield return new WaitForFixedUpdate();
        }

        AttackOrder turnOffOrder = new AttackOrder(GameController.sharedInstance().gameTime);
        if (player == GameController.playerEnum.Blue)
        {
            profile = blueProfile;
            turnOffOrder.activeSubjectId = "shield_blue_1";
        }
        else if (player == GameController.playerEnum.Red)
        {
            profile = redProfile;
            turnOffOrder.activeSubjectId = "shield_red_1";
        }
        // Clearing the flag before turnoff means attacks from this point hit the side's troops
        // again.
        profile.isInvincible = false;
        turnOffOrder.action = "turnoff";
        currentBattlefieldData.addOrder(turnOffOrder);
        handleAttackOrder(turnOffOrder);


    }


    //function
    public void handleAttackOrder(AttackOrder order)
    {
        Debug.Log(order.toJson());
        TroopObject activeSubject = battlefield.getTroopById(order.activeSubjectId);
        TroopObject passiveObject = battlefield.getTroopById(order.passiveObjectId);
        // Attacks aimed at an invincible side are retargeted to that side's shield troop. The
        // target is marked with beingTargeted before the attacker's hitTarget runs. For turnon and
        // turnoff, only the active subject is used.
        if (order.action == "attack")
        {
            if (passiveObject.player == GameController.playerEnum.Blue)
            {
                if (blueProfile.isInvincible)
                {
                    passiveObject = battlefield.getTroopById("shield_blue_1");
                }
            }
            else if (passiveObject.player == GameController.playerEnum.Red)
            {
                if (redProfile.isInvincible)
                {
                    passiveObject = battlefield.getTroopById("shield_red_1");
                }
            }
            passiveObject.beingTargeted();

            activeSubject.hitTarget(passiveObject);


        }
        else if (order.action == "turnon")
        {
            activeSubject.turnOn();
        }
        else if (order.action == "turnoff")
        {
            activeSubject.turnOff();
        }
    }

    public MapObject getMapById(int id)
    {
        // The List indexer throws ArgumentOutOfRangeException for an id outside 0 to Count-1; ids
        // are list positions.
        return mapList[id];
    }

    /// <summary>
    /// Returns the first troop with a matching id from the list that belongs to the given side, and
    /// null when none matches. When Practice plays the red side, the lists are swapped in the same
    /// way as in generateTroops.
    /// </summary>
    public TroopObject getTroopById(GameController.playerEnum player, string id)
    {
        if (player == GameController.playerEnum.Red)
        {
            if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
            {
                foreach (TroopObject troop in blueTroopList)
                {
                    if (troop.troopId == id)
                    {
                        return troop;
                    }
                }
            }
            else
            {
                foreach (TroopObject troop in redTroopList)
                {
                    if (troop.troopId == id)
                    {
                        return troop;
                    }
                }
            }
        }
        else if (player == GameController.playerEnum.Blue)
        {
            if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red") == "Red")
            {
                foreach (TroopObject troop in redTroopList)
                {
                    if (troop.troopId == id)
                    {
                        return troop;
                    }
                }
            }
            else
            {
                foreach (TroopObject troop in blueTroopList)
                {
                    if (troop.troopId == id)
                    {
                        return troop;
                    }
                }
            }
        }

        return null;
    }
}
