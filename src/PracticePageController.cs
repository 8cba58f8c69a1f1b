using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Scene singleton in HomePage and PlayScreen (the newest instance wins): keeps the stars of each
/// practice stage per side, and opens and closes the HomePage's practice menu.
/// </summary>
public class PracticePageController : MonoBehaviour {

	private static PracticePageController _instance;

	public enum PracticeSide {
		Red,
		Blue
	}

	public PracticeMenuUIView practiceMenuUI;

	public bool isPracticeUIShown { get; private set; }

	public static PracticePageController sharedInstance()
	{
		if (_instance == null)
			Debug.LogError("PracticePageController not Initialized");
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	public void ShowPracticeMenu()
	{
		HomeMenuButton.isLoading = true;
		practiceMenuUI.ShowPracticeMenu();
		isPracticeUIShown = true;
	}

	public void ClosePracticeMenu()
	{
		practiceMenuUI.ClosePracticeMenu();
		isPracticeUIShown = false;
	}

	/// <summary>
	/// Stars won on a stage, 0 when it has none yet.
	/// </summary>
	public int GetPlayerRecord(PracticeSide side, string level)
	{
		Hashtable record = LoadRecord(side);
		return record.ContainsKey(level) ? System.Convert.ToInt32(record[level]) : 0;
	}

	public void SetPlayerRecord(PracticeSide side, string level, int stars)
	{
		Hashtable record = LoadRecord(side);
		record[level] = stars;
		DataStorage.saveJsonObjectToFile(RecordPath(side), record);
	}

	Hashtable LoadRecord(PracticeSide side)
	{
		if (!File.Exists(RecordPath(side)))
			return new Hashtable();
		return DataStorage.loadJsonObjectFromFile<Hashtable>(RecordPath(side));
	}

	/// <summary>
	/// redstageprofile.txt or bluestageprofile.txt, the files DebugController.DeleteSave deletes.
	/// </summary>
	string RecordPath(PracticeSide side)
	{
		return Path.Combine(Application.persistentDataPath, side.ToString().ToLower() + "stageprofile.txt");
	}
}
