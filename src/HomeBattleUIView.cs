/*
 * Toggles menuItem through SetEnable and keeps m_enable matching it.
 */
using UnityEngine;

public class HomeBattleUIView : UIView {
	
	public GameObject menuItem;
	
	public override void SetEnable (bool m_active)
	{
		menuItem.SetActive(m_active);
		m_enable = m_active;
	}
}
