using UnityEngine;

/// <summary>
/// Page of the events screen that lists rows (limited sale, accumulated days, charge, login,
/// charge amount and consume): title, introduction, countdown, progress line and the row grid. The
/// filter covers the rows once the event is over.
/// </summary>
public class ActivitiesListObj : MonoBehaviour
{
    public UILabel TitleLbl;
    public UILabel IntroLbl;
    public UITexture BgTexture;
    public UILabel TimeLbl;
    public UILabel DaysLbl;

    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;
    public UIDragScrollView DragScrollViewComp;

    public GameObject BgFilterObj;
    public UIDragScrollView BgFilterDragComp;
}
