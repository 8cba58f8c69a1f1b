/*
 * Shows one achievement entry. InitItem parses the point value, shows it, or "?" when the item is
 * hidden, and greys both completion sprites. EnableHiddenItem later reveals the number, and
 * setCompleted turns the red or blue sprite white.
 */
using UnityEngine;
using System;


public class AchievementItem : MonoBehaviour {
	
	public UILabel pointLabel;
	private int pointValue;
	
	public UISprite completeSprite_red;
	public UISprite completeSprite_blue;
	public UILabel level;
	
	public UISprite lightBox;


	public int AchievePoint {
		get { return this.pointValue; }
	}
	
	public void InitItem(string point, bool isHidden){
		// A non-numeric point string makes int.Parse throw FormatException before any label or
		// sprite is touched.
		pointValue = int.Parse(point);
		pointLabel.text = pointValue.ToString();
		if (isHidden)
		{
			pointLabel.text = "?";
		}
		
		completeSprite_red.color = Color.grey;
		completeSprite_blue.color = Color.grey;
	}
	
	private float percentComplete_red;
	private float percentComplete_blue;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void EnableHiddenItem() {
		pointLabel.text = pointValue.ToString();
	}
	
	private string achievePoint;
	
	public void setCompleted(string side)
	{
		// Matching is a case-insensitive substring test, so "RedTeam" counts as red; a string
		// holding both words only marks red.
		if(side.ToLower().Contains("red")){
			completeSprite_red.color = Color.white;
		}else if(side.ToLower().Contains("blue")){
			completeSprite_blue.color = Color.white;
		}
		Debug.Log("setCompleted: "+ side);
	}


	public void setLightBoxHeight(int height){

		lightBox.height = height;
	}
	
}
