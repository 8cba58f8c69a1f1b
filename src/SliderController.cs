/*
 * Turns the slider position into a question count. The five stops 0, 0.25, 0.5, 0.75 and 1 give
 * 10, 15, 20, 25 and 30, and any other value gives 10. The count is saved as QuestionNo.
 */
using UnityEngine;

public class SliderController : MonoBehaviour {
	public UISlider slider;
	private UILabel questionNo;


	// Use this for initialization
	void Start () {
		questionNo = GetComponent<UILabel>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnValueChanged(){
		if (slider.value == 0) {
			questionNo.text = "10";
		} else if (slider.value == 0.25) {
			questionNo.text = "15";
		} else if (slider.value == 0.5) {
			questionNo.text = "20";
		} else if (slider.value == 0.75) {
			questionNo.text = "25";
		} else if (slider.value == 1) {
			questionNo.text = "30";
		} else {
						questionNo.text = "10";
				} 
		PlayerPrefs.SetInt ("QuestionNo", int.Parse (questionNo.text));
		SoundController.sharedInstance ().PlaySFX ("genericSoundEffect_0", false, 0f);
	}
}
