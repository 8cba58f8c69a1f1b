/*
 * Drives one troop's life on the battlefield. Entering the field sets it OnField with full HP, and
 * beingTargeted takes one HP, marking it Dying or, for shields with HP left, BeingHit. The bullet
 * fired by hitTarget later calls beingHit, which applies that pending state, so beingTargeted must
 * come first. A dying troop is deactivated, and the battle controller fills the next troop into
 * the same parent slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopObject : BattlefieldObject {

	
	public enum State{
		Prepare,
		OnField,
		Dying,
		Dead,
		BeingHit,
	}
	
	
	public string troopId;
	public GameController.playerEnum player;
	public int initHP;
	public State currentState;
	
	private int currentHP;
	
	public List<BulletObject> bullets;
	public List<ExplodeObject> explosions;
	
	public bool canHit(){
		return (this.currentState==State.OnField);
	}
	
	// Use this for initialization
	void Start () {
		// In Practice mode with the Red side stored (Red is also the default when nothing is
		// stored), the troop is turned 180 degrees about z.
		if(DataHelper.CurrentPlayMode == "Practice" && PlayerPrefs.GetString("PlaySide","Red") == "Red")
		{
			transform.localEulerAngles = new Vector3(0,0,180);
		}
	}
	
	public void OnEnterBattleField()
	{
		this.currentState = State.OnField;
		this.currentHP = initHP;
		if(this.troopId.Contains("plane"))
		{
			this.gameObject.GetComponent<RandomFly>().resetPosition();
			this.gameObject.GetComponent<RandomFly>().isEnableWalk = true;
			
		}
		Debug.Log("OnEnterBattleField " + this.currentHP + " " + this.transform.parent.name);
	}
	
	public void hitTarget(TroopObject target){
		
		// Clones the first bullet prefab under this troop, so bullets needs at least one entry.
		GameObject bulletObj = NGUITools.AddChild(this.gameObject,bullets[0].gameObject);
		
		Vector3 dir = target.transform.position - bulletObj.transform.position;
		dir.Normalize();
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		if(player == GameController.playerEnum.Red)
		{
			// Red troops add a half turn, e.g. a target straight to the right gives 0 degrees for
			// Blue and 180 for Red.
			angle+=180f;
		}
		bulletObj.transform.rotation = Quaternion.Euler(0,0,angle);
		
		bulletObj.GetComponent<BulletObject>().Shoot(target.transform);
	}
	
	public void beingTargeted(){
		currentHP --;
		if(this.troopId.ToLower().Contains("shield"))
		{
			if(currentHP<=0)
			{
				this.currentState = State.Dying;
			}
			else
			{
				this.currentState = State.BeingHit;
			}
		}
		else
		{
			if(currentHP<=0){
				this.currentState = State.Dying;
			}
		}
	}
	
	public void beingHit(BulletObject bullet){
		Debug.Log("BeingHit");
		Debug.Log("state " + currentState);
		// A shield hit that left HP above zero returns to OnField; an OnField troop only gets the
		// explosion.
		if(this.currentState == State.BeingHit){
			this.currentState = State.OnField;
			SoundController.sharedInstance().PlaySFX("skillUse_Shield_2");
		}else if(this.currentState == State.Dying){
			this.beingDestroyed();
		}
		
		Object.Destroy(bullet.gameObject);
		GameObject explosionObj = NGUITools.AddChild (this.gameObject.transform.parent.gameObject, explosions[0].gameObject);
		explosionObj.GetComponent<ExplodeObject>().playAtPosition(this.transform.localPosition);
	}
	
	public void beingDestroyed(){
		Debug.Log("Dead");
		this.currentState = State.Dead;
		this.gameObject.SetActive(false);
		SoundController.sharedInstance().PlaySFX("plane_explode_1");
		BattleController.sharedInstance().battlefield.fillNextTroop(this.player,this.transform.parent);
	}
	
	public void turnOn(){
		this.gameObject.SetActive(true);
	}
	
	public void turnOff(){
		this.gameObject.SetActive(false);
	}
	
	public void setCurrentHP(int value){
		this.currentHP = value;
	}
}
