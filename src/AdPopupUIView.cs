using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup that rotates ad sprites and premium promotion items, and can be turned to face either
/// player.
/// </summary>
public class AdPopupUIView : UIView {

	public List<GameObject> ads;
	public GameObject adItems_parent;
	public GameObject adIcons_parent;

	List<GameObject> shownAds = new List<GameObject>();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void randomAd() {
		bool isDuplicate = false; //  Used to guarantee no duplicate play
		int ranLoopCt = 0;      // Used to prevent infinite loop;
		int randomIndex = 0;

		// Get a random Add Sprite to show, guarantee no duplicate 

		do
		{
			// Unity's int Random.Range excludes the upper bound, so any ad in the list can be picked.
			randomIndex = Random.Range(0, ads.Count);
			Debug.Log("-- RANDOM RANGE DEBUG: CURRENT RANDOM " +  randomIndex);
			
			ranLoopCt++; // Maximum of number of ads loop
			isDuplicate = false;

			// Only the drawn ad is checked against shownAds, so the loop ends at the first ad not
			// shown yet, or after ads.Count tries.
			for(int i=0; i< ads.Count; i++)
			{
				for(int j=0; j< shownAds.Count; j++)
				{
					// If the checking ad sprite is contained in shownAd list, indicate as duplicate
					if(i == randomIndex && ads[i] == shownAds[j])
					{
						isDuplicate = true;
					}



				}
			}
		}
		while(isDuplicate && ranLoopCt <ads.Count);

	// Display the chosen ad sprite and hide the rest accordingly 

		for (int i =0; i <ads.Count;i++){
			
			// Only ads whose active state must change are toggled; an ad that is already showing
			// is not added to shownAds again.
			if (i != randomIndex && ads[i].activeSelf)
			{
				ads[i].SetActive(false);
			}
			else if (i == randomIndex && !ads[i].activeSelf)
			{
				ads[i].SetActive(true);
				shownAds.Add(ads[randomIndex]);
			}
		}

	}

	public void showAd()
	{
		MunerisController.sharedInstance().ReportEvent("@Premium promotion page");

		// The index kept in PlayerPrefs steps forward on every call and goes back to 0 after the
		// last child, e.g. 3 children give 0,1,2,0. The default of -1 makes the first call show
		// item 0.
		int finalItemCount = PlayerPrefs.GetInt("ADSkillItemCount", -1) +1;
		finalItemCount = (finalItemCount < adItems_parent.transform.childCount) ? finalItemCount : 0;
		PlayerPrefs.SetInt("ADSkillItemCount", finalItemCount);

		updateAdItem(finalItemCount);
	}
	
	/// <summary>
	/// Highlights item "except" (raised 5 units, scaled 1.25, full colour) and dims the rest. The
	/// loop counts icons, so adItems_parent needs at least as many children.
	/// </summary>
	public void updateAdItem(int except) {
		
		for(int i = 0; i < adIcons_parent.transform.childCount;i++) {
			var itemObj = adItems_parent.transform.GetChild(i);
			var iconObj = adIcons_parent.transform.GetChild(i);
			if(i!=except) {
				iconObj.localPosition = new Vector3(iconObj.localPosition.x,0,iconObj.localPosition.z);
				iconObj.localScale = Vector3.one;
				itemObj.gameObject.SetActive(false);
				iconObj.GetComponent<UI2DSprite>().color = new Color(.64f, .64f, .64f);
			} else {
				iconObj.localPosition = new Vector3(iconObj.localPosition.x,5,iconObj.localPosition.z);
				iconObj.localScale = new Vector3(1.25f,1.25f,1f);
				itemObj.gameObject.SetActive(true);
				iconObj.GetComponent<UI2DSprite>().color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Red sits across the table, so the popup is turned 180 degrees to face that player.
	/// </summary>
	public void updateRotation(GameController.playerEnum player) {
		if(player == GameController.playerEnum.Red) {
			this.transform.localEulerAngles = Vector3.forward*180;
		} else {
			this.transform.localEulerAngles = Vector3.zero;
		}
	}
	
	public void closePopup() {
		SetEnable(false);
	}

	public void beginGamePlay()
	{
        // Practice games are not reported. Custom games are reported as "Customize" and others by
        // their stored level, e.g. level 3 gives "3star".
        if (DataHelper.CurrentPlayMode != "Practice")
        {
            string levelInfo = null;
            if (DataHelper.CurrentPlayMode == "Custom")
            {
                levelInfo = "Customize";
            }
            else
            {
                levelInfo = PlayerPrefs.GetInt("Level", 1).ToString() + "star";
            }
            MunerisController.sharedInstance().ReportEvent("Game - Mode", "gamemode", levelInfo);
        }
		
		AppController.SwitchScene(AppController.SceneType.Any, AppController.SceneType.GamePlay);
	}
}
