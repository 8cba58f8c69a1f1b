/*
 * Puts an action behind an arithmetic question. The first MunerisController event is stored, and a
 * correct answer raises the second event with it; that second event closes the popup. Each wrong
 * answer lowers DataHelper.FailedAttempt and shakes the input set. At zero the dialog locks for 24
 * hours, and Update shows a countdown until DataHelper reports it unlocked.
 */
using UnityEngine;
using System.Collections;
using System;

public class InputDialogUIView : UIView {
	
	public PopupDialogController.dialogType dialogType;
	public GameObject authenticSet;
	public GameObject unauthorizedSet;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UIInput textField;
	public UILabel timerLabel;
	
	private int firstNum;
	private int secondNum;
	private int operatorValue;
	private string operatorStr= string.Empty;
	private int currentAnswer;
	private TimeSpan timer;
	
	public MunerisController.EventType munerisEventCall = MunerisController.EventType.none;
	
	void Awake()
	{
		// The handlers are removed in OnDestroy, so the static events hold no destroyed dialog.
		MunerisController.OnMunerisFunctionCall += munerisFunctionCall;
		MunerisController.OnMunerisEventSecondCall += munerisFunctionSecondCall;
	}
	
	void OnDestroy() {
		MunerisController.OnMunerisFunctionCall -= munerisFunctionCall;
		MunerisController.OnMunerisEventSecondCall -= munerisFunctionSecondCall;
	}

	void Start () {
		
	}

	void munerisFunctionCall(MunerisController.EventType munerisEvent)
	{
		// Kept so that SubmitInput can pass it on after a correct answer.
		munerisEventCall = munerisEvent;
	}
	
	void munerisFunctionSecondCall(MunerisController.EventType munerisEvent)
	{
		// Any second call closes the dialog, including the one SubmitInput raises.
		closePopup();
	}
	
	void Update () {
		if(DataHelper.ParentalUnlockTime != string.Empty)
		{
			if(!DataHelper.isParentalUnlocked)
			{
				// Time left until the stored unlock moment, shown without zero padding, e.g.
				// 3:5:9.
				timer = DateTime.Parse(DataHelper.ParentalUnlockTime).Subtract(System.DateTime.Now);
				timerLabel.text = timer.Hours.ToString()+":"+timer.Minutes.ToString()+":"+timer.Seconds.ToString();
			} else 
			{
				// Once unlocked, the lockout is cleared and the attempts are restored.
				DataHelper.ParentalUnlockTime = string.Empty;
				DataHelper.FailedAttempt = DataHelper.DefaultFailAttemptTimes;
				authenticSet.SetActive(true);
				unauthorizedSet.SetActive(false);
			}

		}
	}
	
	void generateQuestion()
	{
		// The upper bounds of rand.Next are exclusive: operands are 1 to 99 and operatorValue is 0
		// or 1, so default is not reached.
		System.Random rand = new System.Random();
		
		firstNum = rand.Next(1, 100);
		secondNum= rand.Next(1, 100);
		
		operatorValue = rand.Next(0, 2);
		
		switch (operatorValue)
		{
			case 0: 
					operatorStr= " + ";
					messageLabel.text = firstNum.ToString()+operatorStr+secondNum.ToString() ;
					currentAnswer = firstNum + secondNum;
					break;
			
			case 1: 
					operatorStr= " - ";
					// Operands swap so the difference is never negative, e.g. 12 and 40 show 40 -
					// 12 with answer 28; equal numbers give 0.
					if(firstNum - secondNum > 0)
					{
						messageLabel.text = firstNum.ToString()+operatorStr+secondNum.ToString();
						currentAnswer = firstNum - secondNum;
					} else {
						messageLabel.text = secondNum.ToString()+operatorStr+firstNum.ToString();
						currentAnswer = secondNum - firstNum;
					}
					break;
			
			default: 
					operatorStr= " + ";
					messageLabel.text = firstNum.ToString()+operatorStr+secondNum.ToString();
					currentAnswer = firstNum + secondNum;
					break;
		}
		
		messageLabel.text += " = ?";
	}
	
	public void SubmitInput()
	{
		// The answer is compared as text, so extra spaces or leading zeros count as wrong.
		if(textField.value == currentAnswer.ToString())
		{
			DataHelper.FailedAttempt = DataHelper.DefaultFailAttemptTimes;
			DataHelper.ParentalUnlockTime = string.Empty;
			// This also reaches munerisFunctionSecondCall on this instance, which closes the
			// popup.
			MunerisController.OnMunerisEventSecondCall(munerisEventCall);
			munerisEventCall = MunerisController.EventType.none;
		}
		else
		{
			int tempFailTime = DataHelper.FailedAttempt - 1;
			DataHelper.FailedAttempt = tempFailTime;
			// The last failure sets the unlock time 24 hours ahead; the return skips clearing the
			// text field.
			if(tempFailTime == 0)
			{
				DataHelper.ParentalUnlockTime = DateTime.Now.AddHours(24).ToString();
				authenticSet.SetActive(false);
				unauthorizedSet.SetActive(true);
				Destroy(authenticSet.GetComponent<TweenPosition>());
				return;
			} else
			{
				// The shake is a 20-unit move right, then a ping-pong toward x = -20 for half a
				// second, then a move back to x = 0.
				TweenPosition tempTweenPosition = TweenPosition.Begin(authenticSet, 0.03f, 
				                                          authenticSet.transform.localPosition + Vector3.right * 20);
				tempTweenPosition.onFinished.Clear();
				tempTweenPosition.onFinished.Add(new EventDelegate(FailedAttemptAnimation));
				generateQuestion();
			}
		}
		textField.value = string.Empty;
	}
	
	void FailedAttemptAnimation()
	{
		TweenPosition tempTweenPosition = TweenPosition.Begin(authenticSet, 0.06f, 
		                                          new Vector3(-20, authenticSet.transform.localPosition.y, authenticSet.transform.localPosition.z));
		tempTweenPosition.onFinished.Clear();
		tempTweenPosition.style = UITweener.Style.PingPong;
		// Stopping first means a quick second failure does not run two timers at once.
		StopCoroutine("StartFailedCoroutine");
		StartCoroutine("StartFailedCoroutine");
	}

	IEnumerator StartFailedCoroutine()
	{
		float time = 0.5f;
		float count = 0.0f;
		while (count < time)
		{
			count += Time.deltaTime;
			Debug.Log("count" + count);
			yield return 1;
		}
		TweenPosition tempTweenPosition = TweenPosition.Begin(authenticSet, 0.04f, 
		                                                      new Vector3(0, authenticSet.transform.localPosition.y, authenticSet.transform.localPosition.z));
		tempTweenPosition.SetOnFinished(new EventDelegate(OnFailedAnimationEnd));
	}
	
	void OnFailedAnimationEnd()
	{
		Destroy(authenticSet.GetComponent<TweenPosition>());
	}
	
	void OnFailedMessageEnd()
	{
		
	}
	
	public void showPopup()
	{
		// During a lockout the question is shown only once DataHelper reports unlocked.
		if(DataHelper.ParentalUnlockTime!=string.Empty)
		{
			
			if(DataHelper.isParentalUnlocked)
			{
				authenticSet.SetActive(true);
				unauthorizedSet.SetActive(false);
				titleLabel.text = Localization.Get("AskYourParent");
				generateQuestion();
			}
			else
			{
				authenticSet.SetActive(false);
				unauthorizedSet.SetActive(true);
			}
			
		} 
		else
		{
			authenticSet.SetActive(true);
			unauthorizedSet.SetActive(false);
			titleLabel.text = Localization.Get("AskYourParent");
			generateQuestion();
		}
		textField.value = string.Empty;
		SetEnable(true);
	}
	
	public void closePopup(){
		textField.value = string.Empty;
		SetEnable(false);
	}
}
