/*
 * Swaps a sprite to match the current theme on a UISprite, UI2DSprite or SpriteRenderer. Awake
 * finds which of these is present, records the original sprite, atlas and size, and builds
 * dictionaries of themed sprites and enabled themes keyed by theme name. It also adds a General
 * entry from the original when none is configured. Start calls ChangeTheme, which looks up the
 * current theme, hides the object when that theme is disabled, then applies the sprite and size.
 * An object with none of these components is left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ThemeSprite : MonoBehaviour
{
    public enum SpriteType
    {
        Others,
        UISprite,
        UI2DSprite,
        spriteRenderer,
    }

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

    public ThemeEnable[] themeActiveSet = new ThemeEnable[]{
        new ThemeEnable(ThemeController.ThemeStyle.General, true), 
        new ThemeEnable(ThemeController.ThemeStyle.Xmas, true), 
    };

    /// <summary>
    /// Keyed by theme name in Awake; two entries for the same theme make Add throw.
    /// </summary>
    public List<ThemeController.ThemedSprite> buttonSprites;

    /// <summary>
    /// When set, this object is hidden for a disabled theme instead of this component's own
    /// GameObject.
    /// </summary>
    public Transform targetActivatedObj;

    Dictionary<string, ThemeController.ThemedSprite> spriteDict;

    SpriteType spriteType;

    /// <summary>
    /// For NGUI widgets, x and y are the widget dimensions and z is the scale z; for a
    /// SpriteRenderer this is the whole local scale.
    /// </summary>
    Vector3 initSize;

    public bool isEnable
    {
        get { return spriteType != SpriteType.Others; }
    }

    void Awake()
    {
        Sprite sp = null;
        UIAtlas atlas = null;
        string spriteName = string.Empty;

        // UISprite is checked first, so when several of these components exist only the first one
        // found is themed.
        if (GetComponent<UISprite>() != null)
        {
            spriteType = SpriteType.UISprite;
            atlas = GetComponent<UISprite>().atlas;
            spriteName = GetComponent<UISprite>().spriteName;
            initSize = new Vector3(this.GetComponent<UISprite>().localSize.x, this.GetComponent<UISprite>().localSize.y, transform.localScale.z);
        }
        else if (GetComponent<UI2DSprite>() != null)
        {
            spriteType = SpriteType.UI2DSprite;
            sp = GetComponent<UI2DSprite>().sprite2D;
            initSize = new Vector3(this.GetComponent<UI2DSprite>().localSize.x, this.GetComponent<UI2DSprite>().localSize.y, transform.localScale.z);
        }
        else if (GetComponent<SpriteRenderer>() != null)
        {
            spriteType = SpriteType.spriteRenderer;
            sp = GetComponent<SpriteRenderer>().sprite;
            initSize = transform.localScale;
        }
        else
        {
            spriteType = SpriteType.Others;
        }

        spriteDict = new Dictionary<string, ThemeController.ThemedSprite>();

        for (int i = 0; i < buttonSprites.Count; i++)
        {
            spriteDict.Add(buttonSprites[i].theme.ToString(), buttonSprites[i]);
        }

        themeEnabledDict = new Dictionary<string, bool>();

        for (int i = 0; i < themeActiveSet.Count(); i++)
        {
            themeEnabledDict.Add(themeActiveSet[i].theme.ToString(), themeActiveSet[i].isActive);
        }

        // The dictionaries are still built for unsupported objects, but no General fallback is
        // added.
        if (!isEnable)
            return;

        // When no General entry is configured, the sprite found at Awake becomes the General one.
        if (!spriteDict.Keys.ToList().Any(key => key == ThemeController.ThemeStyle.General.ToString()))
        {
            spriteDict.Add(ThemeController.ThemeStyle.General.ToString(), new ThemeController.ThemedSprite(ThemeController.ThemeStyle.General, sp, atlas, spriteName, 0, 0));
        }

    }

    void Start()
    {
        ChangeTheme();
    }

    [ContextMenu("DEBUG CHANGE THEME")]
    public void ChangeTheme()
    {
        if (!isEnable)
            return;

        ThemeController.ThemedSprite themedSprite = GetThemeInfo(ThemeController.sharedInstance().currentTheme.ToString());

        // With no entry for the current theme, nothing changes, and the hide step is skipped as
        // well.
        if (themedSprite == null)
            return;

        // A theme missing from themeActiveSet throws here. After hiding, the sprite below is still
        // applied.
        if (!themeEnabledDict[ThemeController.sharedInstance().currentTheme.ToString()])
        {
            if (targetActivatedObj == null)
                gameObject.SetActive(false);
            else
                targetActivatedObj.gameObject.SetActive(false);
        }

        switch (spriteType)
        {
            case SpriteType.UISprite:
                GetComponent<UISprite>().atlas = themedSprite.atlas;
                GetComponent<UISprite>().spriteName = themedSprite.spritename;

                if (GetComponent<UIProgressBar>() != null)
                {
                    // The progress bar's foreground is pointed back at this sprite.
                    GetComponent<UIProgressBar>().foregroundWidget = GetComponent<UISprite>();
                }

                // A zero spriteSize restores the recorded size; for example, a themed size of
                // (0,0) with an original size of 120×40 gives 120×40.
                if (themedSprite.spriteSize != Vector2.zero)
                {
                    GetComponent<UISprite>().SetDimensions((int)themedSprite.spriteSize.x, (int)themedSprite.spriteSize.y);
                }
                else
                {
                    GetComponent<UISprite>().SetDimensions((int)initSize.x, (int)initSize.y);
                }

                break;
            case SpriteType.UI2DSprite:
                GetComponent<UI2DSprite>().sprite2D = themedSprite.sprite;
                if (themedSprite.spriteSize != Vector2.zero)
                {
                    GetComponent<UI2DSprite>().SetDimensions((int)themedSprite.spriteSize.x, (int)themedSprite.spriteSize.y);
                }
                else
                {
                    GetComponent<UI2DSprite>().SetDimensions((int)initSize.x, (int)initSize.y);
                }
                break;
            case SpriteType.spriteRenderer:
                GetComponent<SpriteRenderer>().sprite = themedSprite.sprite;
                if (themedSprite.spriteSize != Vector2.zero)
                {
                    // For a SpriteRenderer, spriteSize is applied as local scale x and y, with z
                    // set to 1.
                    transform.localScale = new Vector3(themedSprite.spriteSize.x, themedSprite.spriteSize.y, 1);
                }
                else
                {
                    transform.localScale = initSize;
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Returns null for an empty dictionary or a key it does not hold, and callers treat null as
    /// "leave unchanged".
    /// </summary>
    private ThemeController.ThemedSprite GetThemeInfo(string key)
    {
        if (spriteDict.Count == 0)
            return null;

        if (spriteDict.ContainsKey(key) == true)
        {
            return spriteDict[key];
        }
        return null;
    }

    void Update()
    {
    }
}
