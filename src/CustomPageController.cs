using UnityEngine;

public class CustomPageController : MonoBehaviour {

	public static int count;
	public UIButton StartButton;
	// Use this for initialization
	void Start () {
		// Entering the page clears all four operations and disables Start, so at least one toggle
		// must be clicked before play.
		count = 0;
		PlayerPrefs.SetString ("Addition","OFF");
		PlayerPrefs.SetString ("Subtraction","OFF");
		PlayerPrefs.SetString ("Division","OFF");
		PlayerPrefs.SetString ("Multiplication","OFF");
		foreach (UIButtonColor a in StartButton.GetComponents<UIButtonColor>()) {
			a.isEnabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
