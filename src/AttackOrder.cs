/*
 * Records one battle order: a game time plus subject, action and object identifiers, each starting
 * empty; toJson joins the three identifiers into one readable line.
 */
using UnityEngine;


public class AttackOrder  {
	
	
	public enum Action{
		Default,
		Attack,
		TurnOn,
		TurnOff,
	}
	public enum Target{
		Default
		}
	
	public float GameTime;
	public string activeSubjectId;
	public string action;
	public string passiveObjectId;
	
	public AttackOrder(float gameTime){
		GameTime = gameTime;
		activeSubjectId = string.Empty;
		action = string.Empty;
		passiveObjectId = string.Empty;
	}
	
	public string toJson(){
		return "Order: "+activeSubjectId + " " + action + " " + passiveObjectId;
	}
}
