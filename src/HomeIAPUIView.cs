/*
 * Deactivates itself once premium is unlocked; otherwise IAPPopup persists across scene loads and
 * SetEnable toggles it.
 */
using UnityEngine;

public class HomeIAPUIView : UIView {

	public GameObject IAPPopup;
	
	void Awake()
	{
		if(DataHelper.isPremiumPackageUnlock)
			gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(IAPPopup);
	}


	public override void SetEnable (bool m_active)
	{
		IAPPopup.SetActive(m_active);
		m_enable = m_active;
	}

}
