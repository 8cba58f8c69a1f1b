/*
 * Picks the display language when the component is enabled. It maps Unity's reported system
 * language onto the Language enum and stores it twice: as the enum in the static language field,
 * and as the enum's name string in Localization.language. Chinese starts as Chinese_T and becomes
 * Chinese_S when the Android device language string starts with "zh_CN". Any system language not
 * listed falls back to English. An editor context-menu command sets Localization.language from
 * debugSelect.
 */
using System.Collections; using System; using System.Collections.Generic; using UnityEngine; using System.Linq; using System.Runtime.InteropServices;

public class LocalizationController : MonoBehaviour {
	public enum Language {
		English,
		Chinese_T,
		Chinese_S,
		Korean,
		Japanese,
		French,
		German,
		Italian,
		Portuguese,
		Spanish,
	};

	/// <summary>
	/// Chosen in the Inspector and read only by the context-menu command below.
	/// </summary>
	public Language debugSelect;

	public static Language language = Language.English;

	/// <summary>
	/// Calls a static Java method through AndroidJavaClass; the using block disposes the class
	/// wrapper once the call returns.
	/// </summary>
	public static string _Native_getDeviceLanguage()
	{
		using (AndroidJavaClass ajc = new AndroidJavaClass("com.test.test.DeviceLanguage"))
		{
			return ajc.CallStatic<string>("getDefaultLanguage"); 
		} 
	} 

	void OnEnable()
	{

		switch(Application.systemLanguage)
		{
		case SystemLanguage.English:
				Localization.language = Language.English.ToString();
			language = Language.English;
			break; 
		
		case SystemLanguage.Chinese:
		{
			Localization.language = Language.Chinese_T.ToString();
			language = Language.Chinese_T;
				
				string deviceLanguage = _Native_getDeviceLanguage();
				if (deviceLanguage.StartsWith ("zh_CN")) 
				{
					Localization.language = Language.Chinese_S.ToString(); 
					language = Language.Chinese_S;
				}
			}
			break;

			case SystemLanguage.Korean:
				Localization.language = Language.Korean.ToString(); 
				language = Language.Korean;
				break;
			case SystemLanguage.Japanese:
				Localization.language = Language.Japanese.ToString(); 
				language = Language.Japanese;
				break;
			
			case SystemLanguage.French:
				Localization.language = Language.French.ToString(); 
				language = Language.French;
				break;
			
			case SystemLanguage.German:
				Localization.language = Language.German.ToString();
				language = Language.German;
				break;
			
			case SystemLanguage.Italian:
				Localization.language = Language.Italian.ToString();
				language = Language.Italian;
				break;
			
			case SystemLanguage.Portuguese:
				Localization.language = Language.Portuguese.ToString();
				language = Language.Portuguese;
				break;
			
			case SystemLanguage.Spanish:
				Localization.language = Language.Spanish.ToString();
				language = Language.Spanish;
				break;
				
			default:
				Localization.language = Language.English.ToString();
				language = Language.English;
				 
			break;
		}
	}

	[ContextMenu("Chinese_T")]
	void LocalizeChineseT()
	{
		// Despite the menu label, this applies whatever debugSelect holds and leaves the static
		// language field unchanged.
		Localization.language = debugSelect.ToString();
	}
}
