/*
 * Context-menu action that assigns one TrueType font to every UILabel beneath this object,
 * including inactive ones.
 */
using UnityEngine;

public class ChangeAllFont : MonoBehaviour {
public Font newFont;
	// Use this for initialization
	void Start () {
	
	}
	[ContextMenu ("Change Font")]
	public void ChangeFont()
	{		
		UILabel [] allLabels =this.GetComponentsInChildren<UILabel >(true);
		foreach(UILabel t in allLabels)
		{
			t.trueTypeFont = newFont;
			t.material=null;
		}
		
	}
}
