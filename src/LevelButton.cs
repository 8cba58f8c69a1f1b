using UnityEngine;

/// <summary>
/// Stage button on a practice menu page: shows the stage number, its lock and its stars; a tap on
/// an unlocked stage plays it for the button's side.
/// </summary>
public class LevelButton : MonoBehaviour {

	public PracticePageController.PracticeSide side;
	public UILabel levelLabel;
	public GameObject lockObject;
	public UISprite[] stars;

	private int level;
	private bool isUnlocked;

	/// <summary>
	/// A stage past the last one in PracticeLevels (exists false) is a locked placeholder without a
	/// number.
	/// </summary>
	public void InitButton(int level, bool exists, bool unlocked, int starNum)
	{
		this.level = level;
		isUnlocked = exists && unlocked;
		levelLabel.text = exists ? level.ToString() : string.Empty;
		lockObject.SetActive(!isUnlocked);
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(isUnlocked && i < starNum);
		}
	}

	void OnClick()
	{
		if (!isUnlocked)
			return;
		PlayerPrefs.SetInt("Level", level);
		PlayerPrefs.SetString("PlaySide", side.ToString());
		DataHelper.CurrentPlayMode = "Practice";
		AppController.SwitchScene(AppController.SceneType.Home, AppController.SceneType.GamePlay);
	}
}
