/*
 * Switches between two objects on click and saves the state under this object's name in
 * PlayerPrefs, which Start reads back.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {

	public GameObject on;
	public GameObject off;

	
	private void OnClick()
	{
		if(on.activeSelf)
		{
			on.SetActive(false);
			off.SetActive(true);
			PlayerPrefs.SetString(this.name, "OFF");
		}
		else if(off.activeSelf)
		{
			off.SetActive(false);
			on.SetActive(true);
			PlayerPrefs.SetString(this.name, "ON");
		}
	}
	void Start () {
		// A missing key counts as ON.
		if(PlayerPrefs.GetString(this.name, "ON") == "ON")
		{
			off.SetActive(false);
			on.SetActive(true);
		}
		else
		{
			on.SetActive(false);
			off.SetActive(true);
		}
	}

}
