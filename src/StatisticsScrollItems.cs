/*
 * One row of a results list, holding the question text and a correct or wrong marker for each
 * player.
 */
using UnityEngine;

public class StatisticsScrollItems : MonoBehaviour {

	public UILabel QuestionLabel;
	public GameObject BlueAnswer_T;
	public GameObject BlueAnswer_F;
	public GameObject RedAnswer_T;
	public GameObject RedAnswer_F;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void setQuestion(string question)
	{
		QuestionLabel.text = question;
	}
	
	/// <summary>
	/// Turns on one marker and never turns the other off, so calling it again with the other value
	/// leaves both visible.
	/// </summary>
	public void setResultB(bool isCorrect)
	{
		if(isCorrect){
			BlueAnswer_T.SetActive(true);
		}
		else{
			BlueAnswer_F.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Red player's version of setResultB.
	/// </summary>
	public void setResultR(bool isCorrect)
	{
		if(isCorrect){
			RedAnswer_T.SetActive(true);
		}
		else{
			RedAnswer_F.SetActive(true);
		}
		
	}
		

}
