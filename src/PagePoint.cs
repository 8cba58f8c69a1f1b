using UnityEngine;

/// <summary>
/// Page point under a practice menu page: its sprite (on this object) is coloured from the side's
/// page point table in PracticeMenuUIView; a tap on an enabled point shows its page.
/// </summary>
public class PagePoint : MonoBehaviour {

	public enum PointState {
		Current,
		Enable,
		Disable
	}

	private PracticePageController.PracticeSide side;
	private PointState initState;
	private int page;

	public void InitSprite(PracticePageController.PracticeSide side, PointState state, int page)
	{
		this.side = side;
		this.page = page;
		initState = state;
		setState(state);
	}

	public void setState(PointState state)
	{
		GetComponent<UISprite>().color = (side == PracticePageController.PracticeSide.Red ?
			PracticeMenuUIView.redPagePointStyle : PracticeMenuUIView.bluePagePointStyle)[state.ToString()];
	}

	public void resetState()
	{
		setState(initState);
	}

	public void OnClick()
	{
		if (initState == PointState.Disable)
			return;
		// The other points go back to their initial colour before this page becomes the current one.
		PracticePageController.sharedInstance().practiceMenuUI.updatePagePoint(side);
		PracticePageController.sharedInstance().practiceMenuUI.SwitchToPage(side, page);
	}
}
