using UnityEngine;

/// <summary>
/// Singleton popup for purchase result messages. The popup object is kept across scene loads.
/// </summary>
public class HomeIAPMessageReceiveUIView : UIView {

	public GameObject messagePopup;
	public UILabel messageLabel;

	private static HomeIAPMessageReceiveUIView _instance; //< @brief	instance of Singleton class
	private static GameObject keptPopup; // the popup kept from the last load
	
	public static HomeIAPMessageReceiveUIView sharedInstance()
	{
		// Returns null, with an error in the log, if Awake has not yet run.
		if (_instance == null) {
			Debug.LogError("HomeIAPMessageReceiveUIView not Initialized");
		}
		return _instance;
	}
	
	void Awake()
	{
		// A second instance takes over the reference; it only logs an error.
		if (_instance != null) {
			Debug.LogError("Multiple HomeIAPMessageReceiveUIView Instance");
		}
		_instance = this;	
	}

	/// <summary>
	/// Only messagePopup survives scene loads, not this component's own object; the one kept from
	/// an earlier load gives way to it.
	/// </summary>
	void Start () {
		if (keptPopup != null)
			Destroy(keptPopup);
		DontDestroyOnLoad(keptPopup = messagePopup);
	}
	
	public void showMessagePopup(bool isShowPopup, string message)
	{
		if (isShowPopup)
		{
			SetEnable(true);
			messageLabel.text = message;
		}
		else
		{
			SetEnable(false);
		}
	}

	public override void SetEnable (bool m_active)
	{
		messagePopup.SetActive(m_active);
		m_enable = m_active;
	}
}
