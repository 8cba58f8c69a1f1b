/*
 * Base view that keeps an enable flag in step with its GameObject's active state.
 */
using UnityEngine;

public class UIView : MonoBehaviour {

	protected bool m_enable;

	public virtual void SetEnable( bool m_active )
	{
        m_enable = m_active;
        gameObject.SetActive(m_active);
	}

	public virtual bool GetEnable()
	{
		return m_enable;
	}

}
