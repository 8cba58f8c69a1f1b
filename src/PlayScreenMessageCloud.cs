/*
 * Shows a skill's localized name and description in two labels and records the skill, so a popup
 * group can tell this cloud is in use.
 */
using UnityEngine;

public class PlayScreenMessageCloud : MonoBehaviour
{
    public UILabel title;
    public UILabel description;
    public GameController.PlayerSkill skill;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Keys are built from the enum name, e.g. SKILL_SwapOX_name and SKILL_SwapOX_desc.
    /// </summary>
    public void InitSkillMessage( GameController.PlayerSkill skill)
    {
        this.skill = skill;
        title.text = Localization.Get("SKILL_" + skill.ToString() + "_name");
        description.text = Localization.Get("SKILL_" + skill.ToString() + "_desc");
    }

}
