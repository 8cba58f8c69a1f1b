/*
 * Holds the ActionType chosen for a button; OnClick switches on that value, and every case in the
 * switch only breaks.
 */
using UnityEngine;

public class AchievementButton : MonoBehaviour {
	
	public enum ActionType
	{    
		ShowAchievementService,
		ResetAchievement,
		ShowAchievementUI
	}
	
	public ActionType buttonAction;
	
	void Start() 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnClick() 
	{
		switch(buttonAction)
		{
		case ActionType.ShowAchievementService :
			break;
			
		case ActionType.ResetAchievement :
			break;
		}
	}
}
