/*
 * Fills popup clouds with skill messages, giving each skill to the first cloud whose skill is
 * still None.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayScreenPopupGroup : MonoBehaviour {

    public List<PlayScreenMessageCloud> popupClouds;
    /// <summary>
    /// Static, so every instance reads the same list through InitByStatic.
    /// </summary>
    public static List<GameController.PlayerSkill> currentSkills = new List<GameController.PlayerSkill>();
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clouds already holding a skill are never overwritten, and skills left over once every cloud
    /// is taken are not shown.
    /// </summary>
    public void InitByStatic()
    {
        for (int j = 0; j < currentSkills.Count; j++)
        {
            for (int i = 0; i < popupClouds.Count; i++)
            {
                if (popupClouds[i].skill == GameController.PlayerSkill.None)
                {
                    popupClouds[i].InitSkillMessage(currentSkills[j]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same fill from the given list: with 3 free clouds and 5 skills, the last 2 skills are not
    /// shown.
    /// </summary>
    public void InitMessageClouds(List<GameController.PlayerSkill> skills)
    {
        for( int j = 0; j< skills.Count; j++)
        {
            for (int i = 0; i < popupClouds.Count; i++)
            {
                if (popupClouds[i].skill == GameController.PlayerSkill.None)
                {
                    popupClouds[i].InitSkillMessage( skills[j]);
                    break;
                }
            }
        }
    }
}
