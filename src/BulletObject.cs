/*
 * Fires a bullet with a fire sound and a linear iTween move; on arrival, beingHit is sent to the
 * target with this bullet.
 */
using UnityEngine;

public class BulletObject : MonoBehaviour {
	public enum State{
		Default,
		Release,
		Flying,
		Crash,
	}
	
	public Transform target;
	public float hitTime;
	
	public void Shoot(Transform target){
		this.target = target;
		//效果音...
		SoundController.sharedInstance().PlaySFX("plane_fire_1");
		// The destination is the target's world position taken once at firing, so the bullet does
		// not follow later movement.
		iTween.MoveTo(this.gameObject,
			iTween.Hash("position",target.TransformPoint(Vector3.zero),"time",hitTime,
			"easetype",iTween.EaseType.linear,
			"oncomplete","beingHit",
			"oncompletetarget",target.gameObject,
			"oncompleteparams",this
			));
	}
}
