/*
 * Makes the object drift at random. Every fireRate seconds while isEnableWalk is set, Update
 * restarts BeginWalking, which may call walk to tween to a random local position and scale. walk
 * clears isEnableWalk, and the position tween's finish calls moveNext to set it again, so only one
 * drift runs at a time.
 */
using UnityEngine;
using System.Collections;

public class RandomFly : MonoBehaviour {
	private Vector3 position;
	private float nextFire;
	public float fireRate = 0.1f;
	private Vector3 scale;
	public float walkScale = 0.4f;
	private float posRange_horizontal = 30;
	private  float scaleRange = 0.15f;
	public bool isEnableWalk;
	// Use this for initialization
	void Start () {
		position = transform.localPosition;
		scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if( Time.time > nextFire )
		{
			nextFire = Time.time + fireRate;

			if (isEnableWalk )
			{

				StopCoroutine("BeginWalking");

				StartCoroutine("BeginWalking");
			} 


		}
	}

	IEnumerator BeginWalking ()
	{
		// StartCoroutine runs up to the first yield at once, so a draw above 0.5 walks
		// immediately; a pending wait is cut off when Update restarts the coroutine fireRate
		// seconds later.
		while (Random.Range (0f, 1f) <= 0.5f) {
			yield return new WaitForSeconds (Random.Range (0f, 1f));
		}
		walk ();
	}

	public void walk()
	{
		float x = 0;
		float y = 0;
		float t = 0;
		x = Random.Range(0f, posRange_horizontal); y = Random.Range(0f, posRange_horizontal); t = Random.Range(0f, scaleRange);
		{
			// Signs are randomized only while position is exactly zero; otherwise the offsets stay
			// non-negative unless flipped below.
			if (position == Vector3.zero) {
			x *= Random.Range(0f,1f) < 0.5f ? -1 : 1; y *= Random.Range(0f,1f) < 0.5f ? -1 : 1; t*= Random.Range(0f,1f) < 0.5f ? -1 : 1;
			}

			// Past a bound, the offset is either trimmed to reach it or negated, e.g. position 20
			// and offset 15 give 10 or -15.
			if (position.x + x > posRange_horizontal) {
				if (Random.Range(0f,1f) < 0.5f) {
					x = posRange_horizontal - position.x;
				} else {
					x *= -1f;
				}
			}
			else if (position.x + x < -posRange_horizontal) {
				if (Random.Range(0f,1f) < 0.5f) {
					x = -posRange_horizontal - position.x;
				} else {
					x *= -1f;
				}
			}


			if (position.y + y > posRange_horizontal) {
				if (Random.Range(0f,1f) < 0.5f) {
					y = posRange_horizontal - position.y;
				} else {
					y *= -1f;
				}
			}
			else if (position.y + y < -posRange_horizontal) {
				if (Random.Range(0f,1f) < 0.5f) {
					y = -posRange_horizontal - position.y;
				} else {
					y *= -1f;
				}
			}


			// Scale is held within 1 ± scaleRange, e.g. 0.85 to 1.15 with the default.
			if (scale.x + t > 1 + scaleRange) {
				if (Random.Range(0f,1f) < 0.5f) {
					t = 1 + scaleRange - scale.x;
				} else {
					t *= -1f;
				}
			}
			else if (scale.x + t < 1 - scaleRange) {
				if (Random.Range(0f,1f) < 0.5f) {
					t = (1 - scaleRange) - scale.x;
				} else {
					t *= -1f;
				}
			}
			
			// The offsets themselves become the new target; the previous position only feeds the
			// bound checks.
			position = new Vector3 (x, y);
			scale = new Vector3 (scale.x + t, scale.y + t, 1f);
			TweenPosition tweener = TweenPosition.Begin(this.gameObject, Random.Range(2f,4.5f), position);
			tweener.method = UITweener.Method.EaseInOut;
			// Cleared first so that moveNext is not added again on each walk.
			tweener.onFinished.Clear();
			tweener.onFinished.Add(new EventDelegate(moveNext));

			TweenScale scaleTweener = TweenScale.Begin(this.gameObject, Random.Range(2f,4.5f), scale);
			scaleTweener.method = UITweener.Method.EaseInOut;
		}

		isEnableWalk = false;
	}

	public void moveNext()
	{
		isEnableWalk = true;
	}

	public void resetPosition()
	{
		// Moves to local zero without resetting the position or scale fields.
		iTween.MoveTo (this.gameObject, iTween.Hash (
				"position",Vector3.zero,
				"islocal", true,
				"time", Random.Range(0.5f,1f),
				"easetype", iTween.EaseType.linear
			));
	}


}
