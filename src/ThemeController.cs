/*
 * Holds the current theme and pushes it to every ThemeSprite and ThemeObject under root. Unlike
 * most singletons here, a new instance replaces the old one. It copies the old root and theme,
 * destroys the old object, then persists itself across scene loads.
 */
using UnityEngine;

public class ThemeController : MonoBehaviour {
	public static ThemeController _instance;

	public enum ThemeStyle {
		General,
		Xmas,
		Xmas_IPHONE_1
	}

	[System.Serializable]
	public class ThemedSprite {
		public ThemeStyle theme;
		public	Sprite sprite;
		public	UIAtlas atlas;
		public	string spritename;
		public	Vector2 spriteSize;
		
		/// <summary>
		/// Size defaults to 0,0 when not given.
		/// </summary>
		public ThemedSprite(ThemeStyle theme, Sprite sprite, UIAtlas atlas, string spritename, int size_x = 0, int size_y = 0) {
			this.theme = theme;
			this.sprite = sprite;
			this.atlas = atlas;
			this.spritename = spritename;

			this.spriteSize = new Vector2(size_x, size_y);
		}
	}


    public ThemeStyle currentTheme;
    public Transform root = null;


	/// <summary>
	/// Logs and returns null before any instance has awoken.
	/// </summary>
	public static ThemeController sharedInstance() {
		
		if(_instance == null){
			Debug.Log("ThemeController Not Initialized");
			return null;
		}
		
		return _instance;
	}

	void Awake() {
        if (_instance != null)
        {
            root = _instance.root;
            currentTheme = _instance.currentTheme;
            Destroy(_instance.gameObject);
        }
        else
        {
            // Only the first instance starts at General; a later one keeps the copied theme.
            currentTheme = ThemeStyle.General;
        }
		_instance = this;
		
        DontDestroyOnLoad(this.gameObject);
	}
	
	[ContextMenu("Change Theme")]
	public void ChangeTheme(ThemeStyle style){
		currentTheme = style;

		// root must be assigned. Passing true also reaches inactive children, so hidden parts are
		// themed too.
		ThemeSprite[] themeSprites = root.GetComponentsInChildren<ThemeSprite>(true);
		foreach(ThemeSprite s in themeSprites){
			s.ChangeTheme();
		}

		ThemeObject[] themeObjects = root.GetComponentsInChildren<ThemeObject>(true);
		foreach(ThemeObject s in themeObjects){
			s.ChangeTheme();
		}
	}
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

    }
}
