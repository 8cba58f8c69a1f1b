/*
 * Toggles one option button between grey (off) and white (on), saving "ON" or "OFF" under the
 * GameObject's name. The shared CustomPageController.count enables the start button only while at
 * least one option is on.
 */
using UnityEngine;

public class CustomToggleButtoon : MonoBehaviour {
	public UIButton startButton;
	public UISprite background;
	public UISprite symbol; 
	// Use this for initialization
	void Start () {
			background.color = Color.grey;
			symbol.color = Color.grey;
	}
	
	void OnClick() {
		if(background.color == Color.white){
			CustomPageController.count --;
			background.color = Color.grey;
			symbol.color = Color.grey;
			PlayerPrefs.SetString(gameObject.name , "OFF"); 
		}else {
			CustomPageController.count ++;
			background.color = Color.white;
			symbol.color = Color.white;
			PlayerPrefs.SetString(gameObject.name , "ON"); 
		}

		if (CustomPageController.count <= 0) {
						foreach (UIButtonColor a in startButton.GetComponents<UIButtonColor>()) {
								a.isEnabled = false;
						}
		} else {
			foreach (UIButtonColor a in startButton.GetComponents<UIButtonColor>()) {
				a.isEnabled = true;
			}
		}
	}
	void Update () {
		
	}
}
