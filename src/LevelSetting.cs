/*
 * Holds level tuning values set on the component. sharedInstance returns the first instance to
 * wake, or null until some Awake has run, and later instances never replace it.
 */
using UnityEngine;

public class LevelSetting : MonoBehaviour {
	
	private static LevelSetting _instance;

    public float skillUseRate;
	//Be Pro Points arrangements
	public int levelpoint = 10;
	public float limitTime_max = 180;
	public float limitTime_min = 30;
	public int time_changeLevel=10;
	public float time_changeOffset = 30;
	public int questionNo_min = 10;
	public int questionNo_max = 45;
	public float questionNo_offset = 5;
	public float answerDelay_min = 0.1f;
	public float answerDelay_max = 1;
	public float correctRatio_min = 0.5f;

	public static LevelSetting sharedInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		
	}

}
