/*
 * Drives the achievement panel. It slides the panel in and out with iTween, and fills two progress
 * bars, red and blue, from DataHelper's correct-answer totals measured against the thresholds of
 * the AchievementItem rows under localReachPoints. ShowAchievementUI starts the slide, raises the
 * loading cover and calls LoadLocalDataToUI. LoadLocalDataToUI first resets and lays out the rows
 * through InitAchievementPanel, then computes the fill amounts and count-label positions. When the
 * slide ends, iTween calls back showUICompleted, which sets isShown and drops the cover.
 * UpdateLoadingState is a coroutine that waits until AchievementController stops loading before
 * opening the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class AchievementUIView : MonoBehaviour
{
    /// <summary>
    /// Root of the achievement section; Start deactivates it when
    /// AchievementController.sharedInstance() returns null.
    /// </summary>
    public GameObject achievementUI;
    /// <summary>
    /// Sliding panel: local y 0 is open and local y -1 is closed.
    /// </summary>
    public Transform uicontrol;

    /// <summary>
    /// Count labels that LoadLocalDataToUI moves up alongside each bar.
    /// </summary>
    public Transform redCountTransform;
    public Transform blueCountTransform;

    /// <summary>
    /// The count labels snap to this world-space y once a total passes the highest threshold;
    /// offset_countLabel is added to every local-space label position.
    /// </summary>
    public Transform topTransform_countLabel;
    public float offset_countLabel;

    public UILabel currentCount_Red;
    public UILabel currentCount_Blue;

    public GameObject reachPoints;

    public GameObject localReachPoints;

    public GameObject achievementItem;

    /// <summary>
    /// Bar height in local units; LoadLocalDataToUI divides the grid cell height by it to get a
    /// segment fraction, and multiplies fractions by it to place labels.
    /// </summary>
    public int achieveBarHeight;

    public float offset;
    public float offset_lines;

    /// <summary>
    /// Fill-amount units: the top value is subtracted from the top segment's decrease and the
    /// bottom value is added to the bottom segment's decrease.
    /// </summary>
    public float offset_border_top;
    public float offset_border_bottom;

    public GameObject achieveBar_Red;
    public GameObject achieveBar_Blue;
    /// <summary>
    /// The vertical distance between these two is the full height against which the two end
    /// segments are measured.
    /// </summary>
    public Transform achievePoint_top;
    public Transform achievePoint_bottom;


    public Transform redPoint_top;
    public Transform redPoint_bottom;
    public Transform bluePoint_top;
    public Transform bluePoint_bottom;

    public List<string> avatars_red;
    public List<string> avatars_blue;

    public List<string> levelkey;

    public GameObject loadingBlack;

    /// <summary>
    /// Totals cached by LoadLocalDataToUI from DataHelper.
    /// </summary>
    int corrects_red = 0;
    int corrects_blue = 0;

    #region Properties

    public bool isShowing{
        // True whenever local y is anything but exactly -1, so it also reads true while either
        // slide is running; isShown only becomes true after the opening slide ends.
        get { return uicontrol.transform.localPosition.y ==-1 ? false : true; }
    }
    /// <summary>
    /// Whether the achievement UI has finished sliding in.
    /// </summary>
    public bool isShown {get; private set;}
    #endregion
    // Use this for initialization
    void Start () {

        // Hides the achievement component of the game
        // if there is no achievement controller
        if (AchievementController.sharedInstance() == null) {
            achievementUI.SetActive(false);
        }

        isShown = false;

        AddListener();

    }

    void AddListener()
    {
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void RemoveListener()
    {
    }


    // Update is called once per frame
    void Update () {

    }




    #region UIs
    public void ShowAchievementUI()
    {
        // Slides to local y 0 over 0.3 s; iTween calls showUICompleted by name on this object at
        // the end, so renaming that method would leave the loading cover up.
        iTween.MoveTo(uicontrol.gameObject, iTween.Hash(
            "y", 0,
            "islocal", true,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutCubic,
            "oncomplete", "showUICompleted",
            "oncompletetarget", this.gameObject));

        HomeMenuController.sharedInstance().loadingCover.SetActive(true);

        LoadLocalDataToUI();

        MunerisController.sharedInstance().ReportEvent("@Achievement page");
    }

    IEnumerator UpdateLoadingState()
    {
        Debug.Log("UpdateLoadingState 1");
        // Polls once a second, then spends two more seconds around dismissing the loading popup;
        // the panel opens only after isDataLoading turns false.
        while (AchievementController.sharedInstance().isDataLoading)
        {
            yield return new WaitForSeconds(1);

        }
        Debug.Log("UpdateLoadingState 2");
        yield return new WaitForSeconds(1);

        PopupDialogController.sharedInstance().cancelLoading();

        yield return new WaitForSeconds(1);
        ShowAchievementUI();

    }

    private void showUICompleted()
    {
        isShown = true;
        HomeMenuController.sharedInstance().loadingCover.SetActive(false);
    }

    public void CloseAchievementUI()
    {
        // Cleared as the slide starts, whereas opening sets isShown only when its slide finishes;
        // closing needs no completion callback.
        isShown = false;
        iTween.MoveTo(uicontrol.gameObject, iTween.Hash(
            "y", -1f,
            "islocal", true,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeInCubic

            ));

    }


    public void ShowGameServiceAchievement()
    {
        // When not signed in, this call only starts authentication; the list is shown by a later
        // call once the player is signed in.
        if (!AchievementController.sharedInstance().isSignedIn())
        {
            AchievementController.sharedInstance().AuthenticatePlayer();
        }
        else
        {
            AchievementController.sharedInstance().showGameServiceAchievement();
        }

    }
    #endregion

    public void resetAchievement()
    {
    }


    [ContextMenu("INIT ROWS")]
    public void InitAchievementPanel()
    {

        // Without the includeInactive flag only active rows are reset here, while
        // LoadLocalDataToUI also gathers inactive ones.
        foreach (AchievementItem item in localReachPoints.GetComponentsInChildren<AchievementItem>())
        {
            item.InitItem(item.pointLabel.text, false);
        }
        // Resolution fix, then grid reposition, then scroll reset, so the scroll view resets
        // against the final row positions.
        localReachPoints.GetComponent<AutoFixResolution>().makeTransform();
        localReachPoints.GetComponent<UIGrid>().Reposition();
        localReachPoints.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

    }
    [ContextMenu("Load Local Data")]
    public void LoadLocalDataToUI()
    {


        InitAchievementPanel();

        // The assignment inside the expression both caches each total and displays it.
        currentCount_Red.text = "" + (corrects_red = DataHelper.totalCorrect_red);
        currentCount_Blue.text = "" + (corrects_blue = DataHelper.totalCorrect_blue);

        Debug.Log("DataHelper.totalCorrect_red" + DataHelper.totalCorrect_red);
        Debug.Log("DataHelper.totalCorrect_blue" + DataHelper.totalCorrect_blue);


        // Fills start full, and each segment a total covers subtracts its share; the results
        // become the bars' fillAmount.
        float _lastFillAmount_Red = 1f;
        float _lastFillAmount_Blue = 1f;
        // Threshold of the previous, lower segment; it is 0 for the bottom segment.
        float point_achieve_before = 0;

        // Includes inactive rows; childList keeps hierarchy order and is read only for the two end
        // segments' positions.
        List<AchievementItem> childComponenets = localReachPoints.GetComponentsInChildren<AchievementItem>(true).ToList();
        List<Transform> childList = new List<Transform>();
        for (int i = 0; i < localReachPoints.transform.childCount; i++)
        {
            childList.Add(localReachPoints.transform.GetChild(i));
        }
        // Sorted highest first, so index i - 1, with i counting down from Count, visits the
        // thresholds lowest first.
        childComponenets = childComponenets.OrderByDescending(o => o.AchievePoint).ToList();

        bool isRedClimbing = true;
        bool isBlueClimbing = true;
        // Count + 1 passes: i == Count is the bottom segment up to the lowest threshold, 0 < i <
        // Count are the middle segments, and i == 0 is the open segment above the highest
        // threshold. At least one row is expected, since i == Count reads childList[i - 1].
        for (int i = childComponenets.Count; i >= 0; i--)
        {
            // If red and blue achievement passed their previous point, then stop data generation (assume highest)
            if ((!isRedClimbing && !isBlueClimbing))
            {
                break;
            }

            float point_achieve = 0f;
            float point_achieve_red = 0f;
            float point_achieve_blue = 0f;
            if (i != 0)
            {
                point_achieve = childComponenets[i - 1].AchievePoint;
            }
            else
            {
                // The top segment has no threshold of its own, so its span is the total plus twice
                // the highest threshold; e.g. a total of 60 over a highest threshold of 50 gives
                // 160.
                point_achieve_red = corrects_red + point_achieve_before * 2;
                point_achieve_blue = corrects_blue + point_achieve_before * 2;
            }

            if (i != 0)
            {
                // A side keeps climbing through segments it fully passed and through the one
                // segment its total ends inside, strictly above the previous threshold. A total of
                // 0, or one equal to the previous threshold, stops it, and a stopped side never
                // restarts.
                if (corrects_red != 0 && corrects_red >= point_achieve)
                {

                }
                else if (!(corrects_red < point_achieve && corrects_red > point_achieve_before))
                {
                    isRedClimbing = false;
                }

                if (corrects_blue != 0 && corrects_blue >= point_achieve)
                {

                }
                else if (!(corrects_blue < point_achieve && corrects_blue > point_achieve_before))
                {
                    isBlueClimbing = false;
                }
            }
            else
            {
                //red
                if (!(corrects_red < point_achieve_red && corrects_red > point_achieve_before))
                {
                    isRedClimbing = false;
                }

                if (!(corrects_blue < point_achieve_blue && corrects_blue > point_achieve_before))
                {
                    isBlueClimbing = false;
                }
            }

            // The square root of a square is just the absolute vertical distance between the two
            // anchors.
            float height = (float)Math.Sqrt(Math.Pow(Math.Abs(achievePoint_top.position.y - achievePoint_bottom.position.y), 2));
            float achieveHeight;
            if (i == childComponenets.Count)
            {
                // Bottom segment: from the last child in hierarchy order down to the bottom
                // anchor, as a fraction of the full height.
                achieveHeight = (float)Math.Sqrt(Math.Pow(Math.Abs(childList[i - 1].position.y-achievePoint_bottom.position.y), 2))/ height;
            }else if(i == 0)
            {
                // Top segment: from the top anchor down to the first child in hierarchy order.
                achieveHeight = (float)Math.Sqrt(Math.Pow(Math.Abs(achievePoint_top.position.y - childList[i].position.y), 2)) / height;
                } else
            {

                // Every middle segment is one grid cell tall.
                achieveHeight = localReachPoints.GetComponent<UIGrid>().cellHeight / achieveBarHeight;
            }


            //get current percentage per achievement, and percentage to decrease
            float decreaseFillAmount_Red;
            float decreaseFillAmount_Blue;

            if (i != 0)
            {
                // Covered share of the segment times its height. E.g. previous 10, threshold 20,
                // total 15 and height 0.1 give (15 - 10) / 10 * 0.1 = 0.05, while a total of 25 is
                // capped at 20 and gives the full 0.1.
                decreaseFillAmount_Red = ((corrects_red >= point_achieve ? point_achieve : corrects_red)
                    - point_achieve_before)
                    / (point_achieve - point_achieve_before) * achieveHeight;

                decreaseFillAmount_Blue = ((corrects_blue >= point_achieve ? point_achieve : corrects_blue)
                    - point_achieve_before)
                    / (point_achieve - point_achieve_before) * achieveHeight;

                // Rows are marked completed per side whenever that side's total reaches their
                // threshold.
                if (corrects_red >= point_achieve)
                {
                    childComponenets[i - 1].setCompleted("red");
                }
                if (corrects_blue >= point_achieve)
                {
                    childComponenets[i - 1].setCompleted("blue");
                }
            }
            else
            {
                // With the top example, total 60, previous 50 and span 160 give 10 / 160 of the
                // segment height.
                decreaseFillAmount_Red = (corrects_red - point_achieve_before) / point_achieve_red * achieveHeight;
                decreaseFillAmount_Blue = (corrects_blue - point_achieve_before) / point_achieve_blue * achieveHeight;
            }

            if (i == childComponenets.Count)
            {
                decreaseFillAmount_Red += offset_border_bottom;
                decreaseFillAmount_Blue += offset_border_bottom;
            }
            if (i == 0)
            {
                decreaseFillAmount_Red -= offset_border_top;
                decreaseFillAmount_Blue -= offset_border_top;
            }

            // A stopped side keeps the fill from the last segment it climbed, because stopping is
            // decided before this subtraction.
            if (isRedClimbing)
            {
                _lastFillAmount_Red -= decreaseFillAmount_Red;
            }
            if (isBlueClimbing)
            {
                _lastFillAmount_Blue -= decreaseFillAmount_Blue;
            }
            point_achieve_before = point_achieve;

            if (i == childComponenets.Count)
            {
                // A climbing side's label goes to the top of the bottom segment, e.g. bar 500 and
                // segment 0.2 give -500 + 100 + offset_countLabel. A total of 0 stops in this pass
                // and so stays here, while a climbing side is moved again in later passes.
                if (isRedClimbing || corrects_red == 0)
                {

                    redCountTransform.localPosition = new Vector3(
                        redCountTransform.localPosition.x,
                        -achieveBarHeight + achieveHeight * achieveBarHeight + offset_countLabel,
                        redCountTransform.localPosition.z
                        );
                }
                if (isBlueClimbing || corrects_blue == 0)
                {
                    blueCountTransform.localPosition = new Vector3(
                        blueCountTransform.localPosition.x,
                        -achieveBarHeight + achieveHeight * achieveBarHeight + offset_countLabel,
                        blueCountTransform.localPosition.z
                        );
                }

            }
            else if (i == 0)
            {
                if (isRedClimbing)
                {
                    // Past the highest threshold, the label goes to the fixed top marker, set in
                    // world space unlike the other two cases.
                    redCountTransform.position = new Vector3(
                        redCountTransform.position.x,
                        topTransform_countLabel.position.y,
                        redCountTransform.position.z
                        );
                }
                if (isBlueClimbing)
                {
                    blueCountTransform.position = new Vector3(
                        blueCountTransform.position.x,
                        topTransform_countLabel.position.y,
                        blueCountTransform.position.z
                        );
                }
            }
            else
            {
                if (isRedClimbing)
                {
                    // Middle passes place the label by the remaining fill: a fill of 0.6 on a 500
                    // bar gives -300 + offset_countLabel.
                    redCountTransform.localPosition = new Vector3(
                        redCountTransform.localPosition.x,
                        -_lastFillAmount_Red * achieveBarHeight + offset_countLabel,
                        redCountTransform.localPosition.z
                        );
                }
                if (isBlueClimbing)
                {
                    blueCountTransform.localPosition = new Vector3(
                        blueCountTransform.localPosition.x,
                        -_lastFillAmount_Blue * achieveBarHeight + offset_countLabel,
                        blueCountTransform.localPosition.z
                        );
                }
            }

        }
        achieveBar_Red.GetComponent<UISprite>().fillAmount = _lastFillAmount_Red;
        achieveBar_Blue.GetComponent<UISprite>().fillAmount = _lastFillAmount_Blue;
    }


    [ContextMenu("a")]

    public void LogBarPositions()
    {
        Debug.Log("BR " + (achieveBar_Red.transform.position.y));
        Debug.Log("BR " + (achieveBar_Red.transform.position.y + achieveBarHeight));

        Debug.Log("BR " + (achieveBar_Blue.transform.position.y));
        Debug.Log("ABS" + (Math.Sqrt(Math.Pow(achieveBar_Red.transform.position.y - achieveBar_Blue.transform.position.y, 2))));
    }
}
