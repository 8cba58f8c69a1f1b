/*
 * Keeps one PlayerController alive across scene loads. The first Awake claims the static instance
 * and marks its object to survive loads, and any later copy destroys its own object before hooking
 * anything. It also declares the serializable troop and player records.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour {
	private static PlayerController _instance;

	public static List<TroopInfo> troopInfo;
	private PlayerInfo player;
	
	/// <summary>
	/// Logs a warning and returns null when called before any Awake has run.
	/// </summary>
	public static PlayerController sharedInstance() {
		if (_instance == null) {
			Debug.LogWarning("PlayerController has not been initialized.");
		}
		return _instance;
	}
	
	void Awake() {
		if (_instance != null) {
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
        DontDestroyOnLoad(this.gameObject);
		addListener();
	}

    private void addListener() {		
	}
	
	private void removeListener() {
	}
	
	void OnDestory() {
		removeListener();
	}

    void OnApplicationFocus(bool isFocus) {
        if (isFocus) {
        }
    }

    [System.Serializable]
    public class TroopInfo {
        public string identifier;
        public string name;
    }
	
	[System.Serializable]
	public class PlayerInfo
	{
		public string name;
		public float stageProgress;
		public float shootingAccurancy;
		public TroopInfo currentTroopType;
	}
}
