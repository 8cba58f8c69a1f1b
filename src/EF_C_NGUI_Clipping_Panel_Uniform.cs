using UnityEngine;

/// <summary>
/// Also runs in the editor, so MakeUniform changes scene transforms outside play mode.
/// </summary>
[ExecuteInEditMode]
public class EF_C_NGUI_Clipping_Panel_Uniform : MonoBehaviour 
{


	//Have to assign for dynamic resize bar 
	public Transform ParentAnchor; //pink bar
	public Transform UIControl; // blue bar

	// This is just tell this script is which object to change
	public GameObject stretchClipChange;
	public GameObject UIControlClipChange; // white sprite bar

	//initial value
	public Vector4 clipSize;

	public UILabel questionLabel;

	public Vector2 initQuestionDimension;

	public Vector2 initSpriteDimension;

	public UI2DSprite ui2DSprite;

	
	private bool m_IsInit = false;

	// Update is called once per frame
	void Update () 
	{
		// Runs once, then disables itself. m_IsInit stays true, so later changes need
		// makeTransform.
		if(!m_IsInit)
		{
			m_IsInit = true;
			enabled = false;
			MakeUniform();
		}
	}
	
	void MakeUniform()
	{
		if(ParentAnchor == null)
			return;
		
		Transform tOrigin = stretchClipChange.transform;
		Transform tTarget = UIControlClipChange.transform;
		
		if(tOrigin == null)
			return;

		/*********************Important STEP
		    initalize the change Object into 1,1,1, 
			but DONT SET back !!! 
		*/
		tTarget.localRotation = Quaternion.identity;
		// Resetting before any reads means each run does not depend on what an earlier run left.
		tTarget.localScale = new Vector3(1,1,1);
		
		tOrigin.localRotation = Quaternion.identity;
		tOrigin.localScale = new Vector3(1,1,1);


		//get the UIControl (static) object scale
		Vector3 sUI = UIControl.localScale;
		Vector3 sWorld = tOrigin.transform.localScale;
		// Cancels UIControl's scale, e.g. 2 gives 0.5. A zero component gives infinity.
		sWorld.x = 1/sUI.x;
		sWorld.y = 1/sUI.y;
		sWorld.z = 1/sUI.z;

		tTarget.transform.localScale = sWorld;

		//get the ParentAnchor (the dynamic one) object 
		Vector3 s = ParentAnchor.localScale;


		//get the "UIControlClipChange object"
		Vector3 sFinal = tTarget.transform.localScale;
		UIPanel panel = gameObject.GetComponent<UIPanel>();

		if(panel != null)
		{
			Vector4 tempClipSize = clipSize;
			
			// do ParentAnchor/UIControlClipChange 
			// the math unifrom checking is :
			//	 (ObjectSize/ParentSize) should be constant
			panel.clipRange = new Vector4(tempClipSize.x
			                          , tempClipSize.y 
			                          , tempClipSize.z * (s.x/ sFinal.x)
			                          , tempClipSize.w * (s.y/ sFinal.y));
		}



		// sFinal is reused only after the clip is computed. From here on it holds the ParentAnchor
		// counter-scale.
		sFinal.x = 1/s.x;
		sFinal.y = 1/s.y;
		sFinal.z = 1/s.z;
		
		tOrigin.transform.localScale = sFinal;

		// also scale the question label
		if(questionLabel != null && panel != null)
		{
			// Grows by the same ratio as the clip, e.g. 300 × 1200 / 400 = 900, truncated to int.
			questionLabel.SetDimensions((int)(initQuestionDimension.x * panel.clipRange.z/ clipSize.z)
			                          , (int)(initQuestionDimension.y * panel.clipRange.w/ clipSize.w));
		}

		// also scale the sprite
		if(ui2DSprite != null && panel != null)
		{
			ui2DSprite.SetDimensions((int)(initSpriteDimension.x * panel.clipRange.z/ clipSize.z)
			                            , (int)(initSpriteDimension.y * panel.clipRange.w/ clipSize.w));
		}
		
		
	}

	// Used in Editor
	[ContextMenu("MAKETRANSFORM")]
	public void makeTransform()
	{
		MakeUniform();
	}
}
