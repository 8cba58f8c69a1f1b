using UnityEngine;

/// <summary>
/// Home screen view holding the start battle button.
/// </summary>
public class HomeUIView : UIView {

	public HomeMenuButton startBattleButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
