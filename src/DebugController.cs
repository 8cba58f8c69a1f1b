/*
 * Editor context-menu helpers that survive scene loads: clearing saves, forcing settings and the
 * loading popup, and dumping localization keys with their label text into the English file.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;

public class DebugController : MonoBehaviour {


	private static DebugController _instance;
	
	public static DebugController sharedInstance ()
	{
		if (_instance == null)
		{
			Debug.LogError ("DebugController not Initialized");
		}
		return _instance;
	}
	
	void Awake ()
	{
		if (_instance != null)
		{
			Debug.LogWarning ("Multiple DebugController Instance");
			Destroy (gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad (gameObject);
	}

	[ContextMenu("DeleteSave")]
	void DeleteSave()
	{
		PlayerPrefs.DeleteAll ();
		// Removes the two side profile files that sit beside PlayerPrefs in persistentDataPath.
		File.Delete(Path.Combine(Application.persistentDataPath, "redstageprofile.txt"));
		File.Delete(Path.Combine(Application.persistentDataPath, "bluestageprofile.txt"));
	}

	[ContextMenu("Only 3 Question")]
	void SetThreeQ()
	{
		PlayerPrefs.SetInt ("QuestionNo", 3);
	}

	[ContextMenu("PracticeMode")]
	void PracticeMode()
	{
		DataHelper.CurrentPlayMode = "Practice";
	}
	[ContextMenu("PracticeSide")]
	void PracticeSide()
	{
		PlayerPrefs.SetString ("PlaySide", "Red");
	}



	[ContextMenu("TEXT LOADING SHOW")]
	void showLoading()
	{
		PopupDialogController.sharedInstance ().showLoading ();
	}



	[ContextMenu("TEXT LOADING CLOSE")]
	void closeLoading()
	{
		PopupDialogController.sharedInstance ().closeLoading ();
	}

	[ContextMenu("premiumUnlock")]
	void unlockPremium()
	{
		DataHelper.isPremiumPackageUnlock = true;
	}

	/// <summary>
	/// Collects every GameObject carrying UILocalize, builds one line of the form "key= label text"
	/// for each, and appends all of them to Assets/Localization/English.txt. That is a path
	/// relative to the working directory, so this only works in the editor project. Each object
	/// needs a UILabel as well.
	/// </summary>
	[ContextMenu("Localize")]
	void LocalizeUILabel()
	{

		//find all gameObject with UIlocaLize

		List<GameObject> retList = new List<GameObject> ();
		GameObject[] obs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		Debug.Log("obLength:"+ obs.Length);
		for(int index = 0; index < obs.Length ; index ++)
		{
			if(obs[index].GetComponent<UILocalize>() != null)
			{	
				retList.Add(obs[index] );
			}
		}

		Debug.Log("oLen:"+ retList.Count);
		GameObject[] hasLocalizeObs = new GameObject[retList.Count];
		for(int index =0 ; index < retList.Count; index ++)
		{

			hasLocalizeObs[index] = retList[index];
			Debug.Log("KEY: "+retList[index].GetComponent<UILocalize>().key.ToString());
		}
		if (hasLocalizeObs == null) { 
						return;
				}
		UILocalize[] uiLocalize = new UILocalize[hasLocalizeObs.Length];
		UILabel[] label = new UILabel[hasLocalizeObs.Length];		
		for (int i = 0; i < hasLocalizeObs.Length; i++) {
			uiLocalize [i] = hasLocalizeObs[i].GetComponent<UILocalize>();

			label [i] = hasLocalizeObs[i].GetComponent<UILabel>();
		}

		Debug.Log ("localize get");
		string totalKeyvalue = string.Empty;
		string TextFileContent = System.IO.File.ReadAllText("Assets/Localization/English.txt");

		Debug.Log (TextFileContent);
		for(int index = 0;index<label.Length;index ++)
		{
			totalKeyvalue += uiLocalize [index].key.ToString () + "= " + label[index].text + "\n" ;

			if(TextFileContent.Contains(uiLocalize [index].key + "= ")){
				Debug.Log("LENGTH: "+uiLocalize [index].key + "= ");

				Debug.Log("LENGTH: "+TextFileContent.IndexOf(uiLocalize [index].key + "= "));
				Debug.Log("LENGTH: "+TextFileContent.IndexOf("\n", TextFileContent.IndexOf(uiLocalize [index].key + "= ")));
				Debug.Log("LENGTH: "+TextFileContent.IndexOf("\n", TextFileContent.IndexOf(uiLocalize [index].key + "= ") +1));
				// Takes the existing line from the key up to the next newline, for example "title=
				// Play" out of "title= Play\nquit= Exit".
				string SearchStr =TextFileContent.Substring(TextFileContent.IndexOf(uiLocalize [index].key + "= " ),
				                           TextFileContent.IndexOf("\n", TextFileContent.IndexOf(uiLocalize [index].key + "= "))- TextFileContent.IndexOf(uiLocalize [index].key + "= ")   
				                             );

				Debug.Log(SearchStr);
				string result = System.IO.File.ReadAllText("Assets/Localization/English.txt").Replace(SearchStr , totalKeyvalue);
			}
		}
		Debug.Log (totalKeyvalue);
		File.AppendAllText("Assets/Localization/English.txt" , totalKeyvalue);
	}
	#region IShowErr

	public void ShowMessage(string error)
	{
	}
	#endregion

}
