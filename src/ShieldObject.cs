using UnityEngine;

/// <summary>
/// Shield hit handling lives in TroopObject, keyed on troopId containing "shield".
/// </summary>
public class ShieldObject : TroopObject {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
