/*
 * Builds a battle map from BattleFieldData and keeps a name-to-TroopObject lookup for every troop
 * and shield it spawns. Troops start under the map's prepare points and move to the battle point
 * with the same index through timed iTween moves: all at once when the trial skill description
 * ends, then one at a time as points need refilling. Recovery events send dead troops back to
 * prepare points and refill battle points, waiting on dying troops through a coroutine. init must
 * run before any other method, since they all read currentMap. In Practice mode with PlaySide Red,
 * red and blue names are swapped throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlaySceneBattlefield : MonoBehaviour {
  public GameObject mapContainer_normal;
  public GameObject mapContainer_practice;

  private bool _isInit = false;

  private MapObject currentMap;
  /// <summary>
  /// Keyed by spawned object name, such as troop_red_3 or shield_blue_1; a repeated name replaces
  /// the earlier entry.
  /// </summary>
  private Dictionary<string, TroopObject> TroopDict;

  public bool init(BattleFieldData data) {
    // init trooper list
    TroopDict = new Dictionary<string, TroopObject>();

    // init each troop object
    MapObject mapToInit = BattleController.sharedInstance().getMapById(data.mapId);
    // The map prefab is cloned under the first child of the first child of the first UIPanel found
    // below this object; the anchor container chosen next is set on that same object.
    currentMap = NGUITools.AddChild(GetComponentInChildren<UIPanel>().transform.GetChild(0).GetChild(0).gameObject, mapToInit.gameObject).GetComponent<MapObject>();
    Debug.Log("currentMap " + currentMap.name);

    if (DataHelper.CurrentPlayMode == "Practice") {
      GetComponentInChildren<UIPanel>().transform.GetChild(0).GetChild(0).GetComponent<UIAnchor>().container = mapContainer_practice;
    }
    else {
      GetComponentInChildren<UIPanel>().transform.GetChild(0).GetChild(0).GetComponent<UIAnchor>().container = mapContainer_normal;
    }
    // init red trooper
    int i = 1;
    foreach (string troopId in data.initRedTroop.troopIdList) {
      var TroopInstance = BattleController.sharedInstance().getTroopById(GameController.playerEnum.Red, troopId);
      // Numbering starts at 1, so troops 1 to 9 use prepare points 1 to 9 and the tenth wraps to
      // point 0; an eleventh would share point 1 with the first.
      var TroopGameObject = NGUITools.AddChild(currentMap.transform_troop_red_prepare[i % 10].gameObject, TroopInstance.gameObject);
      TroopGameObject.name = "troop_red_" + (i);
      // With Practice mode and PlaySide Red (the default when unset), red troops are registered
      // under blue names, and the blue loop below does the reverse.
      if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
        TroopGameObject.name = "troop_blue_" + (i);
      }
      TroopDict [TroopGameObject.name] = TroopGameObject.GetComponent<TroopObject>();
      i++;
    }

    // init blue trooper
    i = 1;
    foreach (string troopId in data.initBlueTroop.troopIdList) {
      var TroopInstance = BattleController.sharedInstance().getTroopById(GameController.playerEnum.Blue, troopId);
      var TroopGameObject = NGUITools.AddChild(currentMap.transform_troop_blue_prepare[i % 10].gameObject, TroopInstance.gameObject);
      TroopGameObject.name = "troop_blue_" + (i);
      if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
        TroopGameObject.name = "troop_red_" + (i);
      }
      TroopDict [TroopGameObject.name] = TroopGameObject.GetComponent<TroopObject>();
      i++;
    }

    // init blue shield
    // init red shield
    i = 1;
    GameObject shield;

    // In that same swapped case the blue shield point gets the red shield prefab and its name
    // swaps to match; both shields start inactive.
    if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
      shield = NGUITools.AddChild(currentMap.transform_shield_blue.gameObject, BattleController.sharedInstance().redShield.gameObject);
    }
    else {
      shield = NGUITools.AddChild(currentMap.transform_shield_blue.gameObject, BattleController.sharedInstance().blueShield.gameObject);
    }
    shield.SetActive(false);
    shield.name = "shield_blue_" + (i);
    if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
      shield.name = "shield_red_" + (i);
    }
    TroopDict [shield.name] = shield.GetComponent<TroopObject>();

    i = 1;
    if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
      shield = NGUITools.AddChild(currentMap.transform_shield_red.gameObject, BattleController.sharedInstance().blueShield.gameObject);
    }
    else {
      shield = NGUITools.AddChild(currentMap.transform_shield_red.gameObject, BattleController.sharedInstance().redShield.gameObject);
    }
    shield.SetActive(false);
    shield.name = "shield_red_" + (i);
    if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
      shield.name = "shield_blue_" + (i);
    }
    TroopDict [shield.name] = shield.GetComponent<TroopObject>();


    _isInit = true;
    return _isInit;
  }

  private void Awake ()
  {
    addListener();
  }

  private void OnDestroy ()
  {
    removeListener();
  }

  private void addListener() {
    GameController.OnTrialSkillDescribeCompleted += showAllTroops;
    BattleController.OnPlayerRecovered += reviveTroop;
  }

  private void removeListener() {
    GameController.OnTrialSkillDescribeCompleted -= showAllTroops;
    BattleController.OnPlayerRecovered -= reviveTroop;
  }


  public void showAllTroops()
  {
    // Takes each prepare point's first child to the battle point with the same index, so the
    // battle list must be at least as long as the prepare list. Reparenting before the tween
    // leaves the troop under its battle point, and OnEnterBattleField is sent to the troop when it
    // arrives.
    for (int i = 0; i < currentMap.transform_troop_blue_prepare.Count; i++) {
      if (currentMap.transform_troop_blue_prepare[i].childCount == 0)
        continue;

      Transform trans = currentMap.transform_troop_blue_prepare[i].GetChild(0);
      trans.parent = currentMap.transform_troop_blue_battle[i];

      // Random durations between 2 and 2.4 seconds stagger the arrivals.
      iTween.MoveTo(trans.gameObject, iTween.Hash("position", currentMap.transform_troop_blue_battle[i].TransformPoint(Vector3.zero), "time", Random.Range(2f, 2.4f), "easetype", iTween.EaseType.linear, "oncomplete", "OnEnterBattleField", "oncompletetarget", trans.gameObject));
    }

    for (int i = 0; i < currentMap.transform_troop_red_prepare.Count; i++) {
      if (currentMap.transform_troop_red_prepare[i].childCount == 0)
        continue;

      Transform trans = currentMap.transform_troop_red_prepare[i].GetChild(0);
      trans.parent = currentMap.transform_troop_red_battle[i];

      iTween.MoveTo(trans.gameObject, iTween.Hash("position", currentMap.transform_troop_red_battle[i].TransformPoint(Vector3.zero), "time", Random.Range(2f, 2.4f), "easetype", iTween.EaseType.linear, "oncomplete", "OnEnterBattleField", "oncompletetarget", trans.gameObject));
    }
  }



  /// <summary>
  /// Spends amount on revivals first, then refills points. Example with amount 2 and three battle
  /// points holding a dead, a dying and a living troop: the dead troop goes to a prepare point
  /// (amountLeft 1), the emptied point is refilled, the dying point is queued (amountLeft 0), and
  /// the living point is left alone.
  /// </summary>
  public void reviveTroop(GameController.playerEnum player, int amount)
  {
    Debug.Log("run reviveTroop:"+ player + " " + amount);
    List<Transform> battleTroopPoints = new List<Transform>();
    List<Transform> PrepareTroopPoints = new List<Transform>();

    if (player == GameController.playerEnum.Blue) {
      battleTroopPoints = currentMap.transform_troop_blue_battle;
      PrepareTroopPoints = currentMap.transform_troop_blue_prepare;
    }
    else if (player == GameController.playerEnum.Red) {
      battleTroopPoints = currentMap.transform_troop_red_battle;
      PrepareTroopPoints = currentMap.transform_troop_red_prepare;
    }
    else {
      // Any player value other than Blue or Red does nothing.
      return;
    }

    int amountLeft = amount;
    int newPoint;
    System.Random random = new System.Random ();

    Debug.Log("battleTroopPoints.count "+ battleTroopPoints.Count);
    Dictionary<int, Transform> targetedPoints = new Dictionary<int, Transform>();

    for (int i = 0; i < battleTroopPoints.Count; i++) {
      if (amountLeft <= 0)
        break;

      foreach (PlaneObject t in battleTroopPoints[i].GetComponentsInChildren<PlaneObject>(true)) {
        if (amountLeft <= 0)
          break;

        // A dead troop is sent to a random prepare point with 1 HP in Prepare state, where later
        // refills can pick it up again.
        if (t.currentState == TroopObject.State.Dead) {
          newPoint = random.Next(0, PrepareTroopPoints.Count);
          // replace to new point
          t.transform.parent = PrepareTroopPoints[newPoint];
          t.transform.localPosition = Vector3.zero;


          // replace hp
          t.setCurrentHP(1);

          // convert to standby state
          t.currentState = TroopObject.State.Prepare;

          t.turnOn();

          amountLeft -= 1;
        }

      }
    }
    // 把沒補滿的補滿
    for (int i = 0; i < battleTroopPoints.Count; i++) {
      // A point is refilled when it has no PlaneObject, or when its PlaneObjects are only dead
      // ones or dying ones that could not be queued; a living troop or a newly queued dying troop
      // blocks the refill. These refills do not reduce amountLeft.
      bool shouldChange = true;
      int childCount = 0;
      // Counts only whether at least one PlaneObject exists, inactive ones included, stopping at
      // one.
      foreach (PlaneObject e in battleTroopPoints[i].GetComponentsInChildren<PlaneObject>(true)) {
        if (childCount > 0) break;
        childCount++;
      }
      if (childCount != 0) {
        foreach (PlaneObject t in battleTroopPoints[i].GetComponentsInChildren<PlaneObject>(true)) {
          if (t.currentState != TroopObject.State.Dead) {
            if (t.currentState != TroopObject.State.Dying) {
              shouldChange = false;
            }
            else if (t.currentState == TroopObject.State.Dying && amountLeft > 0 && !targetedPoints.ContainsKey(i)) {
              // A point is queued once; waitForDying refills it when the troop dies, so it is not
              // refilled now as well.
              targetedPoints.Add(i,t.transform);
              amountLeft --;
              shouldChange = false;
            }
          }
        }
      }

      if (shouldChange == true) {
        fillNextTroop(player, battleTroopPoints[i]);
      }
    }
    for (int i = 0; i < targetedPoints.Count; i++) {
      // Keys and values are read at the same position, pairing each queued battle index with its
      // dying troop.
      StartCoroutine(waitForDying(targetedPoints.Keys.ToList()[i], targetedPoints.Values.ToList()[i]));
    }

  }

  /// <summary>
  /// Polls every frame until the troop leaves Dying, then refills the recorded battle index on the
  /// troop's own side; a player other than Red or Blue ends it without a refill.
  /// </summary>
  private IEnumerator waitForDying(int targetPoint, Transform troop) {
    while (troop.GetComponent<PlaneObject>().currentState == TroopObject.State.Dying) {
      yield return 1;
    }
    List<Transform> battleTroopPoints = new List<Transform>();
    List<Transform> PrepareTroopPoints = new List<Transform>();

    if (troop.GetComponent<PlaneObject>().player == GameController.playerEnum.Red) {
      battleTroopPoints = currentMap.transform_troop_red_battle;
    }
    else if (troop.GetComponent<PlaneObject>().player == GameController.playerEnum.Blue) {
      battleTroopPoints = currentMap.transform_troop_blue_battle;
    }
    else {
      yield break;
    }
    fillNextTroop(troop.GetComponent<PlaneObject>().player, battleTroopPoints[targetPoint]);
  }

  public void fillNextTroop(GameController.playerEnum player, Transform battleTransform) {
    Debug.Log("fillNextTroop");
    string id = getAvailablePrepareTroopId(player);
    // In the swapped Practice case the id comes from the other side's prepare points, whose troops
    // carry this side's names.
    if (DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide", "Red")=="Red") {
      if (player == GameController.playerEnum.Red) {
        id = getAvailablePrepareTroopId(GameController.playerEnum.Blue);
      }
      else {
        id = getAvailablePrepareTroopId(GameController.playerEnum.Red);
      }
    }

    // Null means every prepare point on that side is empty, so the battle point stays empty.
    if (id == null) {
      // no prepare troop left;
      return;
    }
    Transform trans = TroopDict[id].transform;

    trans.parent = battleTransform;
    // Removes any NGUI TweenPosition first so only the iTween move drives the position.
    Destroy(trans.GetComponent<TweenPosition>());
    iTween.MoveTo(trans.gameObject, iTween.Hash("position", battleTransform.TransformPoint(Vector3.zero), "time", Random.Range(2f, 2.4f), "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnEnterBattleField", "oncompletetarget", trans.gameObject));
  }

  /// <summary>
  /// Returns the name of the first child of the lowest-index non-empty prepare point; any player
  /// other than Blue reads the red points.
  /// </summary>
  public string getAvailablePrepareTroopId(GameController.playerEnum player) {
    List<Transform> PrepareTroopPoints;

    if (player == GameController.playerEnum.Blue) {
      PrepareTroopPoints = currentMap.transform_troop_blue_prepare;
    } else {
      PrepareTroopPoints = currentMap.transform_troop_red_prepare;
    }

    for (int i = 0; i < PrepareTroopPoints.Count; i++) {
      if (PrepareTroopPoints[i].childCount == 0)
        continue;

      Transform trans = PrepareTroopPoints[i].GetChild(0);
      return trans.gameObject.name;
    }
    return null;
  }

  /// <summary>
  /// Searches battle points in shuffled order and returns the name of the first child whose canHit
  /// is true, so repeated calls spread targets across points; returns null when none can be hit.
  /// </summary>
  public string getAvailableBattleTroopId(GameController.playerEnum player) {
    List<Transform> BattleTroopPoints;
    InGamePlayerProfile profile;
    if (player == GameController.playerEnum.Blue) {
      BattleTroopPoints = currentMap.transform_troop_blue_battle;
      profile = BattleController.sharedInstance().blueProfile;
    } else {
      BattleTroopPoints = currentMap.transform_troop_red_battle;
      profile = BattleController.sharedInstance().redProfile;
    }

    List<int> indexList = new List<int>();
    for (int i = 0; i < BattleTroopPoints.Count; i++) {
      indexList.Add(i);
    }

    indexList = ShuffleList(indexList);

    for (int i = 0; i < BattleTroopPoints.Count; i++) {
      for (int j = 0; j < BattleTroopPoints[indexList[i]].childCount; j ++) {
        Transform trans = BattleTroopPoints[indexList[i]].GetChild(j);

        if (trans.GetComponent<TroopObject>().canHit()) {
          return trans.gameObject.name;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Returns null for an unknown id rather than throwing.
  /// </summary>
  public TroopObject getTroopById(string id)
  {
    Debug.Log(id);
    if (TroopDict.ContainsKey(id)) {
      return TroopDict [id];
    }
    return null;
  }

  /// <summary>
  /// Empties inputList while building the result, moving a random remaining item across at each
  /// step. Example: from [0,1,2], drawing index 1, then 0, then 0 yields [1,0,2].
  /// </summary>
  List<E> ShuffleList<E> (List<E> inputList) {
    List<E> randomList = new List<E> ();

    System.Random r = new System.Random ();
    int randomIndex = 0;
    while (inputList.Count > 0) {
      randomIndex = r.Next (0, inputList.Count);
      randomList.Add (inputList [randomIndex]);
      inputList.RemoveAt (randomIndex);
    }

    return randomList;
  }
}
