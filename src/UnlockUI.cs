/*
 * Defines VideoType, the value AdMgr.ShowAdVideoByType takes to name which ad is requested, and a
 * dialog that offers one unlock. FillInfo sets the dialog up: it picks the prompt image for the
 * type and stores the type that the watch button later passes to AdMgr. Refusing a skip unlock
 * calls VideoUI.OnUnlockSkipFailed so the paused video resumes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FenvaDex.Union;

/// <summary>
/// No explicit values, so members take 0 to 8 in declaration order, TiShi 0 through Ticket 8.
/// </summary>
public enum VideoType
{
    TiShi,

    Revivie,
    UnlockTest,
    UnlockReplay,
    UnlockReview,
    UnlockHD,
    UnlockSkip,
    UnlockChapter,
    Ticket
}
public class UnlockUI : MonoBehaviour
{
    public Button RefuseBtn;
    public Button WatchBtn;
    public Image UnlockImg;
    public AudioSource ClickSnd;

    public AdMgr adMgr;

    /// <summary>
    /// Holds TiShi, the default 0 member, until FillInfo stores a type.
    /// </summary>
    private VideoType videoType;

    public VideoUI _VideoUI;

    // Use this for initialization
    void Start()
    {
        RefuseBtn.onClick.AddListener(OnRefuseBtn);
        WatchBtn.onClick.AddListener(OnWatchBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {

    }

    void OnRefuseBtn()
    {
        if (ClickSnd) { ClickSnd.Play(); }
        
        if(videoType == VideoType.UnlockSkip)
        {
            if(_VideoUI) { _VideoUI.OnUnlockSkipFailed(); }
        }
        gameObject.SetActive(false);
    }

    void OnWatchBtn()
    {
        // Does not hide the panel; only the ad request is made here.
        if (adMgr) { adMgr.ShowAdVideoByType(videoType); }
    }

    public void FillInfo(VideoType UnlockType)
    {
        // Types without a branch, such as Ticket or UnlockChapter, keep the previous sprite but
        // are still stored below.
        if(UnlockType == VideoType.UnlockHD)
        {
            UnlockImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/tip/tip_bg_21");
        }
        else if(UnlockType == VideoType.UnlockReplay)
        {
            UnlockImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/tip/tip_bg_18");
        }
        else if (UnlockType == VideoType.UnlockReview)
        {
            UnlockImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/tip/tip_bg_20");
        }
        else if(UnlockType == VideoType.UnlockSkip)
        {
            UnlockImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/tip/tip_bg_19");
        }
        else if (UnlockType == VideoType.UnlockTest)
        {
            UnlockImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/tip/tip_bg_17");

        }
        videoType = UnlockType;
    }
}
