/*
 * Builds and runs the practice level-select screen for a red side and a blue side. Each side has
 * its own paged scroll panel of level buttons and a row of page points. GenerateLevelPages runs
 * once from Start: it reads one level per line of the PracticeLevels asset, builds pages up to one
 * past each side's completed pages, and records each side's current page. ShowPracticeMenu and
 * ClosePracticeMenu move the menu by its y position. SwitchToPage and MovePagePos spring a panel
 * to a page, measured from the scroll position saved at build time.
 */
using System.Collections.Generic;
using UnityEngine;

/*
// Class:  PracticeMenuUIView
// Performing UI functions for Practice Level Select Page
*/

public class PracticeMenuUIView : MonoBehaviour {
	

	public GameObject practiceMenu; 					// Parent object for tttle and button from prefab
	public UIScrollView redPanel;						// Sample pane for Red		
	public GameObject levelRoot_red;					// Red Level Layer
	public UIScrollView bluePanel;						// Sample pane for blue		
	public GameObject levelRoot_blue;					// Blue Level Layer
	public GameObject levelPage;
	public GameObject levelButton_red;
	public GameObject levelButton_blue;
	/// <summary>
	/// Colours keyed by point state; Enable and Disable are the same on both sides, and only
	/// Current differs.
	/// </summary>
	public static Dictionary<string, Color> redPagePointStyle = new Dictionary<string, Color> {
	{"Current",new Color(0.72156864f, 0.05490196f, 0.05490196f)},
	{"Enable",new Color(0.85882354f, 0.83137256f, 0.37254903f)},
	{"Disable",new Color(0.39607844f, 0.3882353f, 0.38431373f)}
	}; 
	public static Dictionary<string, Color> bluePagePointStyle = new Dictionary<string, Color> {
	{"Current",new Color(0.2509804f, 0.9764706f, 0.9843137f)},
	{"Enable",new Color(0.85882354f, 0.83137256f, 0.37254903f)},
	{"Disable",new Color(0.39607844f, 0.3882353f, 0.38431373f)}
	}; 
	public GameObject pageSwitcher;
	/// <summary>
	/// Set by GenerateLevelPages after layout, so page 1 always springs back to this position.
	/// </summary>
	public Vector3 startScrollPosition_red;
	public Vector3 startScrollPosition_blue;
	public GameObject redPagePointRoot;
	public GameObject bluePagePointRoot;
	public GameObject pagePoint;

public Transform dragLine;
	
	UIGrid grid;
	GameObject panel;
	/// <summary>
	/// Levels per page; the number of pages and page points both come from this value.
	/// </summary>
	public int buttonNumOfPage = 15;
	public float springStretch = 8;
	Vector3 scrollpos = Vector3.zero;
	/// <summary>
	/// Pages are numbered from 1, so page points are indexed with page - 1.
	/// </summary>
	public int redCurrentPage{
		get;
		private set;
	}
	public int blueCurrentPage{
		get;
		set;
	}

	void Awake()
	{
	}

	void OnLevelWasLoaded (int level) {

	}

	// Use this for initialization
	void Start () {
	
		// Starts at y = 100, the closed position ClosePracticeMenu also uses; ShowPracticeMenu
		// moves the menu to y = -1920.
		practiceMenu.transform.localPosition = new Vector3(practiceMenu.transform.localPosition.x, 100, practiceMenu.transform.localPosition.z);
		
		GenerateLevelPages();
	}

	public void ShowPracticeMenu()
	{
		updatePage();
		practiceMenu.transform.localPosition = new Vector3(practiceMenu.transform.localPosition.x, -1920, practiceMenu.transform.localPosition.z);
		// Clears HomeMenuButton's static loading flag once the menu is shown.
		HomeMenuButton.isLoading = false;
	}
	
	public void ClosePracticeMenu()
	{
		practiceMenu.transform.localPosition = new Vector3(practiceMenu.transform.localPosition.x, 100, practiceMenu.transform.localPosition.z);

		// Springs both panels back to their current pages while the menu is closed.
		SwitchToPage(PracticePageController.PracticeSide.Blue, blueCurrentPage);
		SwitchToPage(PracticePageController.PracticeSide.Red, redCurrentPage);
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	public void GenerateLevelPages()
	{
		TextAsset bindata= (TextAsset)Resources.Load("PracticeLevels");
		// A file ending in a newline splits into one extra empty part, e.g. 31 lines give 32 parts
		// and 31 levels.
		int levelNum = bindata.text.Split('\n').Length-1;
		// With 31 levels and 15 per page this rounds up to 3 pages.
		int totalPageNum = Mathf.CeilToInt((float)levelNum / (float)buttonNumOfPage);
		
		// For example, 16 completed levels give page 1, so pages 1 and 2 are built; a count of
		// zero or less gives 0, so only page 1 is built.
		int redCompletedPageNum = DataHelper.RedCompletedLevel>0?Mathf.FloorToInt((float)DataHelper.RedCompletedLevel/(float)buttonNumOfPage):0;
		int blueCompletedPageNum = DataHelper.BlueCompletedLevel>0?Mathf.FloorToInt((float)DataHelper.BlueCompletedLevel/(float)buttonNumOfPage):0;
		
		int redCurrentLevel = 1;
		int blueCurrentLevel = 1;
		
		redCurrentPage = 1;
		blueCurrentPage = 1;
		
		bool redEnablePage;
		bool blueEnablePage;
		
		// Every page gets a page point on both sides, but only enabled pages get level buttons.
		// Enabled pages always come first, so the level counters stay continuous.
		for (int i = 1; i < totalPageNum+1; i++) {
			
			redEnablePage = (i <= redCompletedPageNum+1);
			blueEnablePage = (i <= blueCompletedPageNum+1);
			
			if(redEnablePage)
			{
				// Creating each red page
				GameObject _levelPage = NGUITools.AddChild(levelRoot_red, levelPage);
				_levelPage.name = i + "_" + _levelPage.name ;	
				
				// For each levels within red page, create buttons
				for(; redCurrentLevel < i * buttonNumOfPage + 1; redCurrentLevel++) {
					// The counter carries over between pages, so page i holds levels (i-1)*15+1 to
					// i*15, e.g. 16 to 30; the last page is always filled out to a full page.
					GameObject _levelButton = NGUITools.AddChild(_levelPage.transform.GetChild(0).GetChild(0).gameObject, 
						                                             levelButton_red);
					_levelButton.name = redCurrentLevel + ". " + _levelButton.name;
					
					// This holds for levels 1 to levelNum, since Split length is levelNum + 1;
					// padding slots on the last page take the else branch.
					if(redCurrentLevel < bindata.text.Split('\n').Length) {
						
						// Comparing with Red completed level player pref value
						if(redCurrentLevel <= DataHelper.RedCompletedLevel+1){
							
							//< INIT Level Button with level number
							_levelButton.GetComponent<LevelButton>().InitButton(redCurrentLevel, true, true, 
							    PracticePageController.sharedInstance().GetPlayerRecord(PracticePageController.PracticeSide.Red, 
							                                                            redCurrentLevel.ToString()));
						} else {
							// Levels past one beyond the completed count, e.g. level 18 when 16
							// are completed, get record 0 with the third flag false.
							_levelButton.GetComponent<LevelButton>().InitButton(redCurrentLevel, true, false, 0);
						}
					}
					else
					{
						//LOCKED Level Button
						_levelButton.GetComponent<LevelButton>().InitButton(redCurrentLevel, false, false, 0);
					}
					
					
					// Get the attached scroll view in the dragScrollView component
					_levelButton.GetComponent<UIDragScrollView>().scrollView = redPanel;
				}
				// Re-enable the table(grid) component and reposition the position
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().enabled = true;
				// The table is laid out at once, before the page grids and scroll views below are
				// repositioned.
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().repositionNow = true;
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().Reposition();
			}
			
			if(blueEnablePage)
			{
				// Builds the same way as red, using blue's completed count, records and panel.
				GameObject _levelPage = NGUITools.AddChild(levelRoot_blue, levelPage);
				_levelPage.name = i + "_" + _levelPage.name ;
				for(; blueCurrentLevel < i * buttonNumOfPage + 1; blueCurrentLevel++) {
					GameObject _levelButton = NGUITools.AddChild(_levelPage.transform.GetChild(0).GetChild(0).gameObject, 
						                                             levelButton_blue);
					_levelButton.name = blueCurrentLevel + ". " + _levelButton.name;
					
					if(blueCurrentLevel < bindata.text.Split('\n').Length) {
						
						// Comparing with Blue completed level player pref value
						if(blueCurrentLevel <= DataHelper.BlueCompletedLevel+1){
							
							//< INIT Level Button with level number
							_levelButton.GetComponent<LevelButton>().InitButton(blueCurrentLevel, true, true, 
							    PracticePageController.sharedInstance().GetPlayerRecord(PracticePageController.PracticeSide.Blue, 
							                                                            blueCurrentLevel.ToString()));
						} else {
							_levelButton.GetComponent<LevelButton>().InitButton(blueCurrentLevel, true, false, 0);
						}
					}
					else
					{
						//LOCKED Level Button
						_levelButton.GetComponent<LevelButton>().InitButton(blueCurrentLevel, false, false, 0);
					}
					
					
					// Get the attached scroll view in the dragScrollView component
					_levelButton.GetComponent<UIDragScrollView>().scrollView = bluePanel;
				}
				// Re-enable the table(grid) component and reposition the position
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().enabled = true;
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().repositionNow = true;
				_levelPage.transform.GetChild(0).GetChild(0).GetComponent<UITable>().Reposition();
			}
			
			
			// Creating page point
			GameObject redPP = NGUITools.AddChild(redPagePointRoot, pagePoint);
			redPP.name = i + ". " + redPP.name;
			
			GameObject bluePP = NGUITools.AddChild(bluePagePointRoot, pagePoint);
			bluePP.name = i+ ". " + bluePP.name;
			
			if(redEnablePage)
			{
				redPP.GetComponent<PagePoint>().InitSprite(PracticePageController.PracticeSide.Red, PagePoint.PointState.Enable, i);
				
				if(i == redCompletedPageNum+1)
				{
					// This ends as completedPageNum + 1, the last enabled page, whose point is
					// clicked at the end.
					redCurrentPage = i;
				}
			} else {
				redPP.GetComponent<PagePoint>().InitSprite(PracticePageController.PracticeSide.Red, PagePoint.PointState.Disable, i);
			}
			
			if(blueEnablePage)
			{
				bluePP.GetComponent<PagePoint>().InitSprite(PracticePageController.PracticeSide.Blue, PagePoint.PointState.Enable, i);
				
				if(i == blueCompletedPageNum+1)
				{
					blueCurrentPage = i;
				}
			} else {
				bluePP.GetComponent<PagePoint>().InitSprite(PracticePageController.PracticeSide.Blue, PagePoint.PointState.Disable, i);
			}
			
			// This runs on every page, so the last page decides; the point rows show only when
			// there is more than one page.
			if(i>1)
			{
				redPagePointRoot.transform.parent.gameObject.SetActive(true);
				bluePagePointRoot.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				redPagePointRoot.transform.parent.gameObject.SetActive(false);
				bluePagePointRoot.transform.parent.gameObject.SetActive(false);
			}
		}
		
		
		// Re-position the grid
		levelRoot_red.GetComponent<UIGrid>().Reposition();
		levelRoot_blue.GetComponent<UIGrid>().Reposition();
		redPagePointRoot.GetComponent<UIGrid>().Reposition();
		bluePagePointRoot.GetComponent<UIGrid>().Reposition();
		redPagePointRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		bluePagePointRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		
		
		// Saved only after every grid is repositioned, so each later page move is measured from
		// the finished layout.
		startScrollPosition_red = redPanel.transform.localPosition;
		startScrollPosition_blue = bluePanel.transform.localPosition;
		
		// The index is current page - 1 because pages start at 1.
		redPagePointRoot.transform.GetComponentsInChildren<PagePoint>(true)[redCurrentPage-1].OnClick();
		bluePagePointRoot.transform.GetComponentsInChildren<PagePoint>(true)[blueCurrentPage-1].OnClick();
		
	}
	
	public void updatePage() {
		updatePagePoint(PracticePageController.PracticeSide.Blue);
		updatePagePoint(PracticePageController.PracticeSide.Red);
		
		SwitchToPage(PracticePageController.PracticeSide.Blue, blueCurrentPage);
		SwitchToPage(PracticePageController.PracticeSide.Red, redCurrentPage);
	}
	
	public void updatePagePoint(PracticePageController.PracticeSide side) {
		Transform pagePointRoot = (side==PracticePageController.PracticeSide.Blue)?bluePagePointRoot.transform:redPagePointRoot.transform;
		foreach(PagePoint pp in pagePointRoot.GetComponentsInChildren<PagePoint>(true)) {
			// Every point goes back to scale one and its reset state before SwitchToPage marks one
			// as current.
			pp.transform.localScale = Vector3.one;
			pp.resetState();
		}
	}
	
	public void SwitchToPage(PracticePageController.PracticeSide side, int pageNumber)
	{
		
		// grid and panel are shared fields set again on each call, so they hold only the last side
		// passed.
		grid = (side==PracticePageController.PracticeSide.Blue)?levelRoot_blue.GetComponent<UIGrid>():levelRoot_red.GetComponent<UIGrid>();
		
		if(side == PracticePageController.PracticeSide.Blue)
		bluePagePointRoot.transform.GetComponentsInChildren<PagePoint>(true)[pageNumber-1].setState(PagePoint.PointState.Current);
		else
		redPagePointRoot.transform.GetComponentsInChildren<PagePoint>(true)[pageNumber-1].setState(PagePoint.PointState.Current);
		
		if(grid.arrangement == UIGrid.Arrangement.Horizontal)
		{
			// The panel springs by one cell per page from its starting position, against the way
			// the pages are laid out, e.g. page 3 with cellWidth 600 moves it 1200 units left.
			MovePagePos(side, new Vector3(-grid.cellWidth*(pageNumber-1), 0, 0f));
		}
		else
		{
			// Vertical layouts move up by cellHeight per page, e.g. page 2 with cellHeight 300
			// moves 300 units.
			MovePagePos(side, new Vector3(0, grid.cellHeight*(pageNumber-1), 0));
		}
	}
	
	public void MovePagePos(PracticePageController.PracticeSide side, Vector3 pos)
	{
		panel = (side==PracticePageController.PracticeSide.Blue)?bluePanel.gameObject:redPanel.gameObject;
		scrollpos = (side==PracticePageController.PracticeSide.Blue)?startScrollPosition_blue:startScrollPosition_red;
		// The target is the saved start plus the page offset, and springStretch is passed as the
		// spring strength.
		SpringPanel.Begin(panel, scrollpos+pos, springStretch);
	}
}
