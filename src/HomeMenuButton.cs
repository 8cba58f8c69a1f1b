using UnityEngine;

/// <summary>
/// Home screen button: a tap raises HomeMenuController.OnButtonClick with its type and action. A
/// switchScene button chooses the play mode first: the customize page's start (type Customize)
/// plays a custom battle, the battle menu's level buttons a normal battle of their level.
/// </summary>
public class HomeMenuButton : MonoBehaviour {

	public HomeMenuController.ButtonType btnType;
	public HomeMenuController.ButtonAction btnAction;
	public int level = 1;

	// Set while the practice menu opens; taps are ignored until PracticeMenuUIView.ShowPracticeMenu
	// clears it.
	public static bool isLoading;

	void OnClick()
	{
		if (isLoading)
			return;
		if (btnAction == HomeMenuController.ButtonAction.switchScene)
		{
			if (btnType == HomeMenuController.ButtonType.Customize)
			{
				DataHelper.CurrentPlayMode = "Custom";
			}
			else
			{
				DataHelper.CurrentPlayMode = "Normal";
				PlayerPrefs.SetInt("Level", level);
			}
		}
		HomeMenuController.OnButtonClick(btnType, btnAction);
	}
}
