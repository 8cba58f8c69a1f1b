/*
 * Rescales NGUI widgets so they keep their layout when a UIStretch parent changes the panel's
 * size. StretchFix first sets the correction transforms to the inverse of the stretch scale and
 * resizes the panel's clip range. It then uses the ratio of the current clip size to the stored
 * PanelSize to set, in order, label size and font, 2D sprite size, grid cells and scale, table
 * columns, padding and scale, and sprite size. Start, Update and a context menu each choose
 * StretchFix or ScreenFix by Foundation. In the editor Update refits on every call, but in play
 * mode only on the first two frames.
 */
using UnityEngine;
[ExecuteInEditMode]
public class AutoFixResolution : MonoBehaviour {
	
	public enum FixFoundation {
		UIStretch,
		ScreenSize
	}
	public enum FixType{
		UI2DSprite,
		UISprite,
		UILabel,
		UIPanel,
		UITable
		
	}
	
	public enum FixMode
	{
		BothWidthAndHeight,
		WidthOnly,
		HeightOnly,
		None,
		Grid_CellWidth,
		Grid_CellHeight,
		Grid_CellAll,
		BothWidthAndHeight_byW
	}
	
	public FixFoundation Foundation;
	public FixType Type;
	public UIStretch TargetStretch;										//此物件所屬的UIStretch物件(必須為此物件的Parents)
	public Transform TargetUIControl;									//此物件所屬的UIControl(類似上面的UIStretch，只是不會自動Update
	public Transform  FixStretch;										//修正所屬的UIStretch物件，也就是如果UIStretch物件的位置需要改變時，就填此欄位(會自動計算)
	public Transform  FixUIControl;										//修正所屬的UIControl，也就是如果UIControl物件的位置需要改變時，就填此欄位(會自動計算)
	public Vector4 PanelSize;											//原始設定的Panel size
	public UI2DSprite TwoDimensionalSprite;								//需要修正的2D Sprite
	public UISprite Sprite;
	public UIPanel Panel;
	public UILabel  Label;
	public UIGrid Grid;													//需要修正的UIGrid物件
	public UITable Table;												//需要修正的UITable物件
	public int tableColumes;											//UITable行數，請自行調整
	public float fontSize;												//預設的字體大小
	public Vector3 SubSize;												//http://www.tasharen.com/ngui_tut/docs/?page=NGUITut01 這邊的Reso
	public Vector3 spriteSize;											//2D Sprite裡面的大小
	public FixMode Mode;												//所使用的修正模式
	/// <summary>
	/// Counts Update calls in play mode; once it passes one, Update stops refitting.
	/// </summary>
	private int initCount =0;
	private bool isInit = true;
	// Use this for initialization
	void Awake() {
		
	}
	void Start () {
		if(Foundation == FixFoundation.UIStretch)
		{
			StretchFix();
		}
		else
		{
			ScreenFix();
		}
	}
	
	void Update()
	{
		if (Application.isPlaying) {
				if(initCount>1) {
					return;
				} else {
					initCount ++;
			}
		}
		if(Foundation == FixFoundation.UIStretch)
		{
			StretchFix();
		}
		else
		{
			ScreenFix();
		}
	}
	
	public void StretchFix()
	{
		if(FixStretch!=null)
		{
			FixStretch.localScale = Vector3.one;
			FixStretch.localRotation = Quaternion.identity;
		}
		if(FixUIControl!=null)
		{
			FixUIControl.localScale = Vector3.one;
			FixUIControl.localRotation = Quaternion.identity;
		}
		if(TargetStretch!=null && FixUIControl!=null)
		{
			// The inverse of the stretch scale cancels it for children, e.g. a stretch scale of
			// (2, 0.5, 1) gives (0.5, 2, 1).
			Vector3 size = Vector3.one;
			
			size.x = size.x/TargetStretch.transform.localScale.x;
			size.y = size.y/TargetStretch.transform.localScale.y;
			size.z = size.z/TargetStretch.transform.localScale.z;
			
			FixUIControl.localScale = size;

		}
		// The same inverse is used for the UIControl case; it must run before the panel step,
		// which divides by FixStretch's scale.
		if(TargetUIControl!=null && FixStretch!=null)
		{
			Vector3 size = Vector3.one;
			
			size.x = size.x/TargetUIControl.localScale.x;
			size.y = size.y/TargetUIControl.localScale.y;
			size.z = size.z/TargetUIControl.localScale.z;
			
			FixStretch.localScale = size;
			
		}
		if(Panel!=null)
		{
			if(Type == FixType.UIPanel)
			{
					// The stored clip width and height are multiplied by the stretch scale over
					// the correction scale, while the x and y offsets are kept. Both TargetStretch
					// and FixStretch are read here, so the UIPanel type needs both assigned.
					Panel.clipRange = new Vector4(PanelSize.x,
					                              PanelSize.y,
					                              PanelSize.z*(TargetStretch.transform.localScale.x/FixStretch.localScale.x),
					                              PanelSize.w*(TargetStretch.transform.localScale.y/FixStretch.localScale.y));
				
				
			}
		}
		
		if(Label!=null)
		{
			// A missing Panel logs a warning and returns, which also skips every later section.
			if(Panel == null)
			{
				Debug.LogWarning("Null Panel Reference");
				return;
			}
			// Each size is the stored value times current over stored clip size, truncated to int,
			// e.g. SubSize.x 200 with clip width 960 against 640 gives 300.
			if(Mode == FixMode.HeightOnly)
			{
				Label.SetDimensions((int)SubSize.x, (int)(SubSize.y*Panel.clipRange.w/PanelSize.w));
				Label.fontSize = (int)(fontSize*Panel.clipRange.w/PanelSize.w);
			}
			else if(Mode == FixMode.WidthOnly)
			{
				Label.SetDimensions((int)(SubSize.x*Panel.clipRange.z/PanelSize.z), (int)SubSize.y);
				Label.fontSize = (int)(fontSize*Panel.clipRange.z/PanelSize.z);
			}
			else
			{
				Label.SetDimensions((int)(SubSize.x*Panel.clipRange.z/PanelSize.z), (int)(SubSize.y*Panel.clipRange.w/PanelSize.w));
				
				//用WidthRatio和HeightRatio去判斷用哪個比較好(目前是較大的那個)				
				
				
				float 	widthRatio = (Panel.clipRange.z>PanelSize.z)?(Panel.clipRange.z-PanelSize.z):(PanelSize.z-Panel.clipRange.z);
				float heightRatio = (Panel.clipRange.w>PanelSize.w)?(Panel.clipRange.w-PanelSize.w):(PanelSize.w-Panel.clipRange.w);
				
				// widthRatio and heightRatio hold absolute size differences, and the font follows
				// whichever axis changed more, e.g. width 640 to 960 (320) beats height 960 to
				// 1136 (176), so a font of 20 becomes 30.
				if(widthRatio>heightRatio)
					Label.fontSize = (int)(fontSize*Panel.clipRange.z/PanelSize.z);
				else
					Label.fontSize = (int)(fontSize*Panel.clipRange.w/PanelSize.w);
			}
		}
		
		
		if(TwoDimensionalSprite!=null)
		{
			if(Panel == null)
			{
				Debug.LogWarning("Null Panel Reference");
				return;
			}
			// BothWidthAndHeight scales both axes by the width ratio and BothWidthAndHeight_byW by
			// the height ratio; None and the Grid modes keep spriteSize unchanged.
			if(Mode == FixMode.HeightOnly)
			{
				TwoDimensionalSprite.SetDimensions((int)spriteSize.x, (int)(spriteSize.y*Panel.clipRange.w/PanelSize.w));
			}
			else if(Mode == FixMode.WidthOnly)
			{
				TwoDimensionalSprite.SetDimensions((int)(spriteSize.x*Panel.clipRange.z/PanelSize.z), (int)spriteSize.y);
			}
			else if(Mode == FixMode.BothWidthAndHeight)
			{
				TwoDimensionalSprite.SetDimensions((int)(spriteSize.x*Panel.clipRange.z/PanelSize.z), (int)(spriteSize.y*Panel.clipRange.z/PanelSize.z));
			}
			else if(Mode == FixMode.BothWidthAndHeight_byW)
			{
				TwoDimensionalSprite.SetDimensions((int)(spriteSize.x*Panel.clipRange.w/PanelSize.w), (int)(spriteSize.y*Panel.clipRange.w/PanelSize.w));
			}
			else 
			{
				TwoDimensionalSprite.SetDimensions((int)spriteSize.x, (int)spriteSize.y);
			}
		}
		if(Grid!=null)
		{
			if(Panel == null)
			{
				Debug.LogWarning("Null Panel Reference");
				return;
			}
			// A zero component in spriteSize leaves that cell dimension alone; a nonzero z
			// switches both cell sizes to the width ratio, overriding the cellHeight just set.
			if(spriteSize.x!=0)
			{
				Grid.cellWidth = spriteSize.x*Panel.clipRange.z/PanelSize.z;
			}
			if(spriteSize.y!=0)
			{
				Grid.cellHeight = spriteSize.y*Panel.clipRange.w/PanelSize.w; 
			}
			if(spriteSize.z!=0)
			{
				Grid.cellWidth = spriteSize.x*Panel.clipRange.z/PanelSize.z;
				Grid.cellHeight = spriteSize.y*Panel.clipRange.z/PanelSize.z; 
			}
			
			Vector3 temp = SubSize;     //做temp是為了防止在Update中被連續修改
			if(SubSize.x!=0)
			{
				temp.x = SubSize.x*Panel.clipRange.z/PanelSize.z;
			}
			// HeightOnly and WidthOnly put back the unscaled value on the other axis after it was
			// scaled, so only one axis changes.
			if(Mode == FixMode.HeightOnly) 
			{ temp.x = SubSize.x;
				}
			if(SubSize.y!=0){
				temp.y = SubSize.y*Panel.clipRange.w/PanelSize.w; 
			}
			if(Mode == FixMode.WidthOnly) 
			{ temp.y = SubSize.y;
				}
			if(Mode == FixMode.BothWidthAndHeight&&SubSize.x!=0 &&SubSize.y!=0)
			{
				temp.x = SubSize.x*Panel.clipRange.z/PanelSize.z;
				temp.y = SubSize.y*Panel.clipRange.z/PanelSize.z;
			}
			// The scale is applied only when the chosen mode has the SubSize components it needs
			// set to nonzero; other modes leave the grid's scale as it is.
			if(((Mode == FixMode.HeightOnly)&( SubSize.y!=0))||((Mode == FixMode.WidthOnly)& (SubSize.x!=0))||((Mode == FixMode.BothWidthAndHeight)&&SubSize.x!=0 &&SubSize.y!=0)){
				Grid.gameObject.transform.localScale = temp;	
			}
			
			// Reposition lays out the children again with the new cell sizes.
			Grid.Reposition();
			
		}
		
		if(Table!=null)
		{
			if(Panel == null)
			{
				Debug.LogWarning("Null Panel Reference");
				return;
			}
			if(tableColumes!=0)
			{
				// Portrait screens base the column count on panel width and landscape screens on
				// panel height, e.g. 4 columns with width 800 against PanelSize.w 400 gives 8.
				if(Screen.height>Screen.width)//直
				{
					Table.columns = (int)(tableColumes*Panel.width/PanelSize.w);

				}
				else
				{
					Table.columns = (int)(tableColumes*Panel.height/PanelSize.z);
				}				
				
				
			}
			// Padding follows the same zero-skip and z-override rules as the grid cell sizes
			// above.
			if(spriteSize.x!=0)
			{
				Table.padding.x = spriteSize.x*Panel.clipRange.z/PanelSize.z;
			}
			if(spriteSize.y!=0)
			{
				Table.padding.y = spriteSize.y*Panel.clipRange.w/PanelSize.w; 
			}
			if(spriteSize.z!=0)
			{
				Table.padding.x = spriteSize.x*Panel.clipRange.z/PanelSize.z;
				Table.padding.y = spriteSize.y*Panel.clipRange.z/PanelSize.z;
			}
			
			Vector3 temp = SubSize;     //做temp是為了防止在Update中被連續修改
			if(SubSize.x!=0)
			{
				temp.x = SubSize.x*Panel.clipRange.z/PanelSize.z;
			}
			if(Mode == FixMode.HeightOnly) 
			{ temp.x = SubSize.x;
				}
			if(SubSize.y!=0){
				temp.y = SubSize.y*Panel.clipRange.w/PanelSize.w; 
			}
			if(Mode == FixMode.WidthOnly) 
			{ temp.y = SubSize.y;
				}
			if(Mode == FixMode.BothWidthAndHeight&&SubSize.x!=0 &&SubSize.y!=0)
			{
				temp.x = SubSize.x*Panel.clipRange.z/PanelSize.z;
				temp.y = SubSize.y*Panel.clipRange.z/PanelSize.z;
			}
			if(((Mode == FixMode.HeightOnly)&( SubSize.y!=0))||((Mode == FixMode.WidthOnly)& (SubSize.x!=0))||((Mode == FixMode.BothWidthAndHeight)&&SubSize.x!=0 &&SubSize.y!=0)){
				Table.gameObject.transform.localScale = temp;	
			}
			
		
		}
		
		
		if(Sprite!=null)
		{
			if(Panel == null)
			{
				Debug.LogWarning("Null Panel Reference"+gameObject.name);
				return;
			}
			// Handled the same way as the 2D sprite, except that BothWidthAndHeight_byW falls to
			// the default and keeps spriteSize.
			if(Mode == FixMode.HeightOnly)
			{
				Sprite.SetDimensions((int)spriteSize.x, (int)(spriteSize.y*Panel.clipRange.w/PanelSize.w));
			}
			else if(Mode == FixMode.WidthOnly)
			{
				Sprite.SetDimensions((int)(spriteSize.x*Panel.clipRange.z/PanelSize.z), (int)spriteSize.y);
			}
			else if(Mode == FixMode.BothWidthAndHeight)
			{
				Sprite.SetDimensions((int)(spriteSize.x*Panel.clipRange.z/PanelSize.z), (int)(spriteSize.y*Panel.clipRange.z/PanelSize.z));
			}
			else 
			{
				Sprite.SetDimensions((int)spriteSize.x, (int)spriteSize.y);
			}
		}
	}
	public void ScreenFix()
	{
	}
	
	/// <summary>
	/// Lets the fix be run by hand from the inspector's context menu.
	/// </summary>
	[ContextMenu("MAKETRANSFORM")]
	public void makeTransform()
	{
		if(Foundation == FixFoundation.UIStretch)
		{
			StretchFix();
		}
		else
		{
			ScreenFix();
		}
	}
}
