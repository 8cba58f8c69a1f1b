/*
 * Hides its GameObject at Start when the current theme is marked inactive in the inspector list.
 * Awake turns the list into a dictionary keyed by theme name, and Start looks up the current
 * theme's name in it. A duplicate theme in the list makes Add throw, and a theme missing from it
 * makes the lookup throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ThemeObject : MonoBehaviour
{
    [System.Serializable]
    public class ThemeEnable
    {
        public ThemeController.ThemeStyle theme;
        public bool isActive;

        public ThemeEnable(ThemeController.ThemeStyle theme, bool isActive)
        {
            this.theme = theme;
            this.isActive = isActive;
        }
    }

    Dictionary<string, bool> themeEnabledDict;

    /// <summary>
    /// By default both General and Xmas are enabled.
    /// </summary>
    public ThemeEnable[] themeActiveSet = new ThemeEnable[]{
        new ThemeEnable(ThemeController.ThemeStyle.General, true), 
        new ThemeEnable(ThemeController.ThemeStyle.Xmas, true), 
    };


    void Awake(){

        themeEnabledDict = new Dictionary<string, bool>();

        for (int i = 0; i < themeActiveSet.Count(); i++)
        {
            themeEnabledDict.Add(themeActiveSet[i].theme.ToString(), themeActiveSet[i].isActive);
        }

    }

    void Start()
    {
        if (!themeEnabledDict[ThemeController.sharedInstance().currentTheme.ToString()])
            gameObject.SetActive(false);
    }

    [ContextMenu("DEBUG CHANGE THEME")]
    public void ChangeTheme()
    {
    }
}
