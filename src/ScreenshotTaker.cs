using UnityEngine;
using System.IO;

public class ScreenshotTaker : MonoBehaviour {
	public bool isGUIOn = false;
	static ScreenshotTaker _instance;

	// Use this for initialization
	void Awake () {
		// Kept across scene loads. A copy from a reloaded scene destroys itself, so one capture is
		// taken when S is pressed.
		if (_instance != null) {
			Destroy (this.gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.S)) {
			takeScreenshot();
		}
	}

	[ContextMenu("Take Screenshot")]
	void takeScreenshot(){
		// Relative path, resolved against the process working directory.
		if(Directory.Exists("Screenshot")) {
			Debug.Log( "Screenshot exists" );
		} else {
			Directory.CreateDirectory("Screenshot");
		}

		// Resolution is one second, so two captures in the same second overwrite each other.
		string dateString = System.DateTime.Now.Year.ToString("D4") + System.DateTime.Now.Month.ToString("D2") + System.DateTime.Now.Day.ToString("D2") + 
			System.DateTime.Now.Hour.ToString("D2") + System.DateTime.Now.Minute.ToString("D2") + System.DateTime.Now.Second.ToString("D2");
		Debug.Log (dateString);
		// Supersize 4 multiplies width and height, e.g. a 1280x720 screen saves as 5120x2880.
		Application.CaptureScreenshot("Screenshot/Screenshot_" + dateString + ".png", 4);
		Debug.Log (Screen.width + " " + Screen.height);
	}
}
