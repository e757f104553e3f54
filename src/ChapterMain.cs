/*
 * Runs the chapter selection screen. It reads the player's "propose" record (chapter, state,
 * ticket, lastRecover) from the shared Global player data and the ConfigTable tables, rebuilds the
 * chapter cards and the tab strip, and shows Start, Again or Continue for the selected chapter.
 * Button handlers act at once when a PlayerPrefs unlock flag is set; otherwise they open the
 * unlock window, and the ad callbacks set those flags or send server messages. Each server
 * acknowledgement that writes PlayerData then calls RefreshUI or UpdateHeart. Video playback picks
 * a bundled clip or a streamed SD/HD file from the plot table, and two coroutines started in Start
 * send keep-alives and run the ticket recovery countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;
using FenvaDex.Union;
using UnityEngine.Video;

/// <summary>
/// All the UI references below are inspector fields that the handlers dereference without checks,
/// except the ones wrapped in `if (x)` tests.
/// </summary>
public class ChapterMain : MonoBehaviour
{
    /// <summary>
    /// Card strip. It is placed by moving its own transform 750 units left per chapter, so chapter
    /// 1 sits at x 0 and chapter 3 at x -1500.
    /// </summary>
    public ScrollRect ChapterList;
    /// <summary>
    /// Tab strip. It is scrolled by setting content.localPosition directly, with the offset clamped
    /// to 0..2665 in RefreshUI.
    /// </summary>
    public ScrollRect ChapterTabList;

    /// <summary>
    /// Start, Again and Continue are shown or hidden together by UpdateButtonState, so at most one
    /// of them is visible.
    /// </summary>
    public Button StartBtn;
    public Button AgainBtn;
    public Text ProgressTxt;
    public Image ProgressImg;

    public Button ContinueBtn;
    public Button LoveTestBtn;

    public GameObject QuestionUI;
    public GameObject ChoiceUI;
    public GameObject ChapterTitleUI;
    public GameObject LoveTestUI;
    public GameObject TipsUI;
    public GameObject TipsForTicketUI;
    public GameObject ReviewUI;
    public GameObject UnlockWnd;
    public GameObject Guide;
    public GameObject RecWnd;
    public Button RecButton;
    public Button RecCloseButton;
    public BonusUI _BonusUI;
    public Image HeartProgress;
    public Text HeartTxt;
    public Image HeartImg;
    public AudioSource BGM;
    public AudioSource ClickSnd;

    /// <summary>
    /// Seconds left until the next ticket recovery. RefreshUI recomputes it from the server's
    /// lastRecover, and HeartRecoverTimer counts it down once per second.
    /// </summary>
    private int CountdownTime;
    private int LastRecoverTime;
    public GameObject TimeToRecoverRoot;
    public Text TimeToRecoverTxt;

    public AdMgr adMgr;

    public Button GetTicketBtn;

    public UnlockUI _UnlockUI;

    public bool IsRecording = false;
    public GameObject RecStartWnd;
    public GameObject RecordingWnd;
    public Image RecordingBar;

    public Button DYShareSucBtn;
    public GameObject DYShareSucWnd;

    public VideoPlayer vp;
    public GameObject VideoUI;
    public VideoUI _VideoUI;
    public GameObject VideoMask;

    /// <summary>
    /// Set by the three play methods and cleared by HideVideo and EndReached. OnApplicationPause
    /// only touches the player while this is true.
    /// </summary>
    private bool IsPlaying = false;

    // Use this for initialization
    void Start()
    {
        Debug.Log("ChapterMain  Start");

        adMgr.LoadAdV();
        adMgr.LoadFullScreenVideoAdV();

        StartBtn.onClick.AddListener(OnStartBtn);
        AgainBtn.onClick.AddListener(OnAgainBtn);
        ContinueBtn.onClick.AddListener(OnContinueBtn);
        LoveTestBtn.onClick.AddListener(OnLoveTestBtn);
        GetTicketBtn.onClick.AddListener(OnGetTicketBtn);
        RecButton.onClick.AddListener(ScreenRecordStart);
        RecCloseButton.onClick.AddListener(OnRecCloseButton);
        DYShareSucBtn.onClick.AddListener(OnDYShareSucBtn);

        // EndReached is also called directly by SkipEnd with a null player. PrepareCompleted
        // starts playback whenever a Prepare call finishes.
        vp.loopPointReached += EndReached;
        vp.prepareCompleted += PrepareCompleted;

        // Keeps the player idle until one of the play methods assigns a clip or URL.
        vp.Stop();

        StartCoroutine(Timer());
        StartCoroutine(HeartRecoverTimer());

        // The share-video list is fetched once. If ScreenRecordStart runs before
        // OnGetShareVideoAck stores it, ScreenRecordStart falls back to the "share_1" name.
        StartCoroutine(Singleton<MsgHandle>.Instance.SendGetShareVideoMsg(OnGetShareVideoAck));
    }

    /// <summary>
    /// Sends a keep-alive every 15 seconds; the first one goes out 15 seconds after Start, not at
    /// once. KeepLiveAck replaces the propose record and redraws the ticket display.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(15);

            StartCoroutine(Singleton<MsgHandle>.Instance.SendKeepLiveMsg(KeepLiveAck));
        }
    }

    /// <summary>
    /// Redraws from the current PlayerData each time the screen becomes active, so changes made
    /// while it was hidden show up.
    /// </summary>
    void OnEnable()
    {
        RefreshUI();
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds the whole screen from PlayerData. It sets the progress bar, positions the card
    /// strip and tab strip, recreates the cards and tabs, selects a chapter, and recomputes the
    /// recovery countdown. Call it after any change to propose, flagObj or the HD flag.
    /// </summary>
    void RefreshUI()
    {
        // Both fields must hold plain integers, because int.Parse of the JSON text throws on
        // anything else.
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int State = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString());

        int ChapterIndex = 0;
        // With state 1 the progress entry of the current chapter is used; otherwise the previous
        // chapter's entry is used. Example: chapter 4 with state 0 reads progress entry "3".
        if (State == 1)
        {
            ChapterIndex = Chapter;
        }
        else
        {
            ChapterIndex = Chapter - 1;
        }

        JSONObject ProgressData = Singleton<ConfigTable>.Instance.ProgressDataTable.GetField(ChapterIndex.ToString());
        // When the progress table has no entry for that index, the bar shows 0%.
        if (ProgressData)
        {
            ProgressTxt.text = ProgressData.GetField("progress").ToString() + " % ";
            ProgressImg.fillAmount = float.Parse(ProgressData.GetField("progress").ToString()) / 100;
        }
        else
        {
            ProgressTxt.text = "0%";
            ProgressImg.fillAmount = 0;
        }
        if (ProgressImg.fillAmount >= 1)
        {
            HeartImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/new/new_bg_9");
        }

        // A finished chapter (state > 0) moves the view on to the next chapter, unless it is
        // already the last one. Example: chapter 3, state 1, MaxChapter 15 gives 4, and the card
        // strip moves to x -2250.
        if (Chapter < Singleton<Global>.Instance.MaxChapter && State > 0)
        {
            Chapter = Chapter + 1;
        }

        ChapterList.transform.localPosition = new Vector3((-750 * (Chapter - 1)), 262, 0);

        //tab偏移
        JSONObject ChapterData = Singleton<ConfigTable>.Instance.ChapterListDataTable;
        int newChapter = Chapter;
        // InitChapterTabItem inserts an extra header tab before the first chapter of each group in
        // ChapterListDataTable, so each group starting below Chapter shifts the target tab one
        // slot right. Example: groups at 1, 6 and 11 with Chapter 7 give newChapter 9.
        for (int i = 0; i < ChapterData.Count; i++)
        {
            int tabChapter = int.Parse(ChapterData.list[i].GetField("chapter").ToString());
            if (Chapter > tabChapter)
            {
                newChapter++;
            }
        }

        int MaxLength = 2665;
        // Centres the target tab three slots in. Example: newChapter 9 gives (9-3)*130+65 = 845,
        // so the content goes to x -845. For newChapter 1 the result is -195, which is clamped to
        // 0.
        int TabPos = (newChapter - 3) * 130 + 65;
        if (TabPos < 0)
        {
            TabPos = 0;
        }
        else if (TabPos > MaxLength)
        {
            TabPos = MaxLength;
        }
        ChapterTabList.content.localPosition = new Vector3((-TabPos), 0, 0);

        // This first call still sees the previous Global.ChapterIndex. The call made through
        // InitChapterTabItem and onClickMapLevel settles the buttons for the newly selected
        // chapter.
        UpdateButtonState();
        InitChapterItem();
        InitChapterTabItem();

        // GetTime is in milliseconds and lastRecover is compared in seconds, hence the division by
        // 1000 below.
        double CurTime = GetTime();
        Debug.Log("CurTime:" + CurTime);
        //BaseData
        int RecoverDuration = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("105").GetField("value").ToString());
        CountdownTime = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("lastRecover").ToString());
        // The time left is the duration (key "105") minus the seconds elapsed since the last
        // recovery. Example: duration 600 and 250 seconds elapsed give 350. If more than the
        // duration has passed, the value is zero or negative, and HeartRecoverTimer adds whole
        // durations back.
        CountdownTime = RecoverDuration - ((int)(CurTime / 1000) - CountdownTime);
        LastRecoverTime = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("lastRecover").ToString());

        // Chapter is only advanced when state > 0, so this test matches a player on chapter 1 who
        // has not finished it.
        if (Chapter == 1 && State == 0)
        {
            if (Guide)
            {
                Guide.SetActive(true);
            }
        }
        else
        {
            if (Guide)
            {
                Guide.SetActive(false);
            }
        }

        UpdateHeart();
    }

    /// <summary>
    /// Applies the current time zone conversion to the epoch and to the current time, and returns
    /// the floored millisecond difference. RefreshUI divides it by 1000 to compare it with the
    /// server's lastRecover seconds.
    /// </summary>
    private double GetTime()
    {
        DateTime EpochLocDate = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        DateTime CurLocDate = System.TimeZone.CurrentTimeZone.ToLocalTime(DateTime.Now);

        return Math.Floor((CurLocDate - EpochLocDate).TotalMilliseconds);
    }

    /// <summary>
    /// Shows the tickets against the recover cap in key "104"; the countdown shows only below it.
    /// </summary>
    private void UpdateHeart()
    {
        int CurPoint = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("ticket").ToString());
        int MaxCanRecoverPoint = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("104").GetField("value").ToString());
        HeartTxt.text = CurPoint.ToString();
        // The cast to float avoids integer division. Example: 3 tickets against a cap of 5 fills
        // 0.6, where 3/5 in ints would give 0.
        HeartProgress.fillAmount = (float)CurPoint / MaxCanRecoverPoint;
        // The countdown root is hidden at or above the cap.
        TimeToRecoverRoot.SetActive(CurPoint < MaxCanRecoverPoint);
    }

    /// <summary>
    /// Recreates one card per ChapterDataTable row, in table order. Each card gets its artwork, its
    /// SD/HD toggle and its review button.
    /// </summary>
    private void InitChapterItem()
    {
        // Destroy only takes effect at the end of the frame, so childCount stays fixed during this
        // loop and the old cards are gone before the next frame draws the new ones.
        for (int i = 0; i < ChapterList.content.childCount; i++)
        {
            Destroy(ChapterList.content.GetChild(i).gameObject);
        }

        JSONObject ConfigChapter = Singleton<ConfigTable>.Instance.ChapterDataTable;
        JSONObject ConfigChapterList = Singleton<ConfigTable>.Instance.ChapterListDataTable;
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int State = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString());

        for (int i = 0; i < ConfigChapter.Count; i++)
        {
            GameObject prefab = Resources.Load("Prefabs/ui/ChapterItem", typeof(GameObject)) as GameObject;
            GameObject _MapItem = Instantiate(prefab, ChapterList.content);

            Image _chapter = _MapItem.transform.Find("chapter").GetComponent<Image>();
            // The card artwork names are taken by position in the row (index 2 here, index 1 for
            // the label). Reordering a row's fields changes which sprite loads.
            _chapter.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/" + ConfigChapter.list[i].list[2].ToString());

            Image _title_txt = _MapItem.transform.Find("title_txt").GetComponent<Image>();
            _title_txt.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_label_img/" + ConfigChapter.list[i].list[1].ToString());

            Button reviewBtn = _MapItem.transform.Find("reviewBtn").GetComponent<Button>();

            Button SDBtn = _MapItem.transform.Find("SDBtn").GetComponent<Button>();
            Button HDBtn = _MapItem.transform.Find("HDBtn").GetComponent<Button>();

            // The card sprites mirror the CurHD preference. Each toggle writes the preference and
            // rebuilds the whole screen through RefreshUI.
            int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.CurHD, 0);
            if (CurHD == 1)
            {
                SDBtn.GetComponent<Image>().sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/list_bg_43");
                HDBtn.GetComponent<Image>().sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/list_bg_44_on");
            }
            else
            {
                SDBtn.GetComponent<Image>().sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/list_bg_43_on");
                HDBtn.GetComponent<Image>().sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/list_bg_44");
            }

            SDBtn.onClick.AddListener(() =>
            {
                onSDBtn();
            });
            HDBtn.onClick.AddListener(() =>
            {
                onHDBtn();
            });

            int _id = int.Parse(ConfigChapter.list[i].GetField("id").ToString());

            int chapterId = -1;
            string plotbg = "list_bg_33_2";
            string titlebg = "list_bg_33_3";
            // The loop does not stop at the first match, so the last group whose chapter is
            // strictly below _id wins. Example: groups [1, 6, 11] and _id 7 pick the "34" pair.
            // Only the first three groups have sprites; a later group keeps the pair already
            // chosen.
            for (int j = 0; j < ConfigChapterList.Count; j++)
            {
                chapterId = int.Parse(ConfigChapterList.list[j].GetField("chapter").ToString());
                if (_id > chapterId)
                {
                    if (j == 0)
                    {
                        plotbg = "list_bg_33_2";
                        titlebg = "list_bg_33_3";
                    }
                    else if (j == 1)
                    {
                        plotbg = "list_bg_34_2";
                        titlebg = "list_bg_34_3";
                    }
                    else if (j == 2)
                    {
                        plotbg = "list_bg_35_2";
                        titlebg = "list_bg_35_3";
                    }
                }
            }

            Image _bg = _MapItem.transform.Find("bg").GetComponent<Image>();
            _bg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/" + plotbg);

            Image _title = _MapItem.transform.Find("title").GetComponent<Image>();
            _title.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_img/" + titlebg);

            reviewBtn.onClick.AddListener(() =>
            {
                onReviewBtn();
            });

            // Review is offered for chapters already passed, and for the current one only when its
            // state is exactly 1. Chapter 15 never shows it.
            if (Chapter > _id)
            {
                reviewBtn.gameObject.SetActive(true);
            }
            else if (Chapter == _id)
            {
                if (State == 1)
                {
                    reviewBtn.gameObject.SetActive(true);
                }
                else
                {
                    reviewBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                reviewBtn.gameObject.SetActive(false);
            }

            if (_id == 15)
            {
                reviewBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clearing CurHD also makes later streamed videos load from the SD folder.
    /// </summary>
    private void onSDBtn()
    {
        PlayerPrefs.SetInt(Singleton<Global>.Instance.CurHD, 0);
        RefreshUI();
    }

    private void onHDBtn()
    {
        // This reads the FreeHD unlock flag, not the current choice. Without it the unlock window
        // opens for the HD ad, and OnAdVideoCloseUnlockHD sets both flags.
        int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.FreeHD, 0);
        if (CurHD == 1)
        {
            PlayerPrefs.SetInt(Singleton<Global>.Instance.CurHD, 1);
            RefreshUI();
        }
        else
        {
            if (_UnlockUI)
            {
                _UnlockUI.FillInfo(VideoType.UnlockHD);
            }

            if (UnlockWnd)
            {
                UnlockWnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Once FreeReview is set by OnAdVideoCloseUnlockReview, it stays in PlayerPrefs and this opens
    /// ReviewUI directly from then on.
    /// </summary>
    private void onReviewBtn()
    {
        int CurReview = PlayerPrefs.GetInt(Singleton<Global>.Instance.FreeReview, 0);
        if (CurReview == 1)
        {
            if (ReviewUI)
            {
                ReviewUI.SetActive(true);
            }
        }
        else
        {
            if (_UnlockUI)
            {
                _UnlockUI.FillInfo(VideoType.UnlockReview);
            }
            if (UnlockWnd)
            {
                UnlockWnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds the tab strip in ChapterDataTable order. A chapter that starts a group in
    /// ChapterListDataTable first gets a header item showing the group's background. The header
    /// also sets the selected and normal button sprites that every following tab uses until the
    /// next header.
    /// </summary>
    private void InitChapterTabItem()
    {
        for (int i = 0; i < ChapterTabList.content.childCount; i++)
        {
            Destroy(ChapterTabList.content.GetChild(i).gameObject);
        }

        JSONObject ConfigChapter = Singleton<ConfigTable>.Instance.ChapterDataTable;
        JSONObject ConfigChapterList = Singleton<ConfigTable>.Instance.ChapterListDataTable;
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());

        string selBtnPicName = string.Empty;
        string normalBtnPicName = string.Empty;

        // selBtnPicName and normalBtnPicName live outside this loop, so each tab inherits the
        // names set by the most recent header.
        for (int i = 0; i < ConfigChapter.Count; i++)
        {
            int ChapterId = int.Parse(ConfigChapter.list[i].GetField("id").ToString());

            int id = -1;
            for (int j = 0; j < ConfigChapterList.Count; j++)
            {
                id = int.Parse(ConfigChapterList.list[j].GetField("chapter").ToString());
                if (ChapterId == id)
                {
                    GameObject prefab1 = Resources.Load("Prefabs/ui/ChapterTabItem", typeof(GameObject)) as GameObject;
                    GameObject bg = Instantiate(prefab1, ChapterTabList.content);
                    Image m_Bg = bg.transform.Find("Bg").GetComponent<Image>();
                    if (j == 0)
                    {
                        m_Bg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_37");
                        // The header is resized to its sprite's native size and lifted 12 units.
                        // Its title and number are hidden below.
                        m_Bg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Bg.sprite.rect.width, m_Bg.sprite.rect.height);
                        m_Bg.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 12);
                        selBtnPicName = "ui/list/list_bg_38";
                        normalBtnPicName = "ui/list/list_bg_38_1";
                    }
                    else if (j == 1)
                    {
                        m_Bg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_39");
                        m_Bg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Bg.sprite.rect.width, m_Bg.sprite.rect.height);
                        m_Bg.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 12);
                        selBtnPicName = "ui/list/list_bg_40";
                        normalBtnPicName = "ui/list/list_bg_40_1";
                    }
                    else if (j == 2)
                    {
                        m_Bg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_41");
                        m_Bg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Bg.sprite.rect.width, m_Bg.sprite.rect.height);
                        m_Bg.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 12);
                        selBtnPicName = "ui/list/list_bg_42";
                        normalBtnPicName = "ui/list/list_bg_42_1";
                    }
                    bg.transform.Find("TitleImg").gameObject.SetActive(false);
                    bg.transform.Find("LevelTxt").gameObject.SetActive(false);
                }
            }
            GameObject prefab = Resources.Load("Prefabs/ui/ChapterTabItem", typeof(GameObject)) as GameObject;
            GameObject _MapLevel = Instantiate(prefab, ChapterTabList.content);
            // onClickMapLevel finds tabs by this name. Header items keep the prefab's name, so
            // they never match.
            _MapLevel.name = "Tab_" + ChapterId;

            Image _Bg = _MapLevel.transform.Find("Bg").GetComponent<Image>();
            GameObject _Current = _MapLevel.transform.Find("Select").gameObject;

            Image _TitleImg = _MapLevel.transform.Find("TitleImg").GetComponent<Image>();
            Text _LevelTxt = _MapLevel.transform.Find("LevelTxt").GetComponent<Text>();

            _TitleImg.gameObject.SetActive(false);
            _LevelTxt.text = ChapterId.ToString();

            // Chapters reached show the badge and number. The current chapter shows its badge only
            // when it is finished (state > 0).
            if (Chapter >= ChapterId)
            {
                _TitleImg.gameObject.SetActive(true);
                if (Chapter == ChapterId)
                {
                    _TitleImg.gameObject.SetActive(false);
                    if (int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString()) > 0)
                    {
                        _TitleImg.gameObject.SetActive(true);
                        _TitleImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_11");
                        _TitleImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_TitleImg.sprite.rect.width, _TitleImg.sprite.rect.height);
                    }
                    _LevelTxt.gameObject.SetActive(true);
                }
                else
                {
                    _TitleImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_11");
                    _TitleImg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(_TitleImg.sprite.rect.width, _TitleImg.sprite.rect.height);
                    _LevelTxt.gameObject.SetActive(true);
                    // This sprite is overwritten just below, where both branches assign the
                    // selected sprite, so every reached tab ends up with it.
                    _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(selBtnPicName);
                }

                if (ChapterId == Singleton<Global>.Instance.ChapterIndex)
                {
                    _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(selBtnPicName);
                    _Current.SetActive(true);
                }
                else
                {
                    _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(selBtnPicName);
                    _Current.SetActive(false);
                }
            }
            else if (int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString()) > 0)
            {
                // After finishing a chapter, the next one is marked with the "list_bg_9" badge and
                // can be selected. Tabs further on get the normal sprite and no number.
                if (ChapterId == (Chapter + 1))//可解锁的关卡
                {
                    _TitleImg.gameObject.SetActive(true);
                    _TitleImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list/list_bg_9");

                    if (ChapterId == Singleton<Global>.Instance.ChapterIndex)
                    {
                        _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(selBtnPicName);
                        _Current.SetActive(true);
                    }
                    else
                    {
                        _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(selBtnPicName);
                        _Current.SetActive(false);
                    }
                }
                else
                {
                    _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(normalBtnPicName);
                    _LevelTxt.gameObject.SetActive(false);
                }
            }
            else
            {
                _Bg.sprite = Singleton<Global>.Instance.LoadTexRes(normalBtnPicName);
                _LevelTxt.gameObject.SetActive(false);
            }

            Button _Button = _MapLevel.transform.Find("Button").GetComponent<Button>();
            // ChapterId is declared inside the loop body, so each closure captures its own chapter
            // number.
            _Button.onClick.AddListener(() =>
            {
                onClickMapLevel(ChapterId);
            });
        }

        int m_Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int CurState = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString());
        // Selects the chapter the player can act on, using the same next-chapter rule as
        // RefreshUI, without playing the click sound.
        if (m_Chapter < Singleton<Global>.Instance.MaxChapter && CurState > 0)
        {
            m_Chapter++;
        }
        onClickMapLevel(m_Chapter, false);
    }

    /// <summary>
    /// Selects a tab. It marks the matching tab, stores Index in Global.ChapterIndex, slides the
    /// card strip to it, and updates the action buttons. Indexes past the reachable chapter are
    /// ignored, although the click sound has already played.
    /// </summary>
    void onClickMapLevel(int Index, bool PlaySound = true)
    {
        if(PlaySound)
        {
            ClickSnd.Play();
        }
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        // The reachable chapter is the current one, or the next one if the current is finished and
        // below MaxChapter. Example: at chapter 3, state 0 refuses Index 4, while state 1 accepts
        // 4 and refuses 5.
        if (Chapter < Singleton<Global>.Instance.MaxChapter && int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString()) > 0)
        {
            Chapter++;
        }
        if (Index > Chapter)
        {
            return;
        }

        for (int i = 0; i < ChapterTabList.content.childCount; i++)
        {
            if (ChapterTabList.content.GetChild(i).name == "Tab_" + Index)
            {
                GameObject bg = ChapterTabList.content.GetChild(i).gameObject;
                GameObject checkmark = bg.transform.Find("Select").gameObject;
                checkmark.SetActive(true);
            }
            else
            {
                GameObject bg = ChapterTabList.content.GetChild(i).gameObject;
                if (bg)
                {
                    GameObject checkmark = bg.transform.Find("Select").gameObject;
                    if (checkmark)
                    {
                        checkmark.SetActive(false);
                    }
                }
            }
        }

        Singleton<Global>.Instance.ChapterIndex = Index;
        int ScreenWidth = Screen.width;
        Debug.Log("set map level:" + Singleton<Global>.Instance.ChapterIndex + ", screen width:" + ScreenWidth);

        // Tweens over 0.5 seconds to the same position RefreshUI sets instantly, -750*(Index-1).
        ChapterList.transform.DOLocalMoveX((-750) * (Index - 1), 0.5f, false);

        UpdateButtonState();
    }

    /// <summary>
    /// Start is shown only for the chapter after a finished one. A positive flagObj.point sends the
    /// unlock request straight away. Otherwise the UnlockChapter ad plays, and its close callback
    /// sends the same request. UnlockChapterAck opens the title UI on success.
    /// </summary>
    void OnStartBtn()
    {
        ClickSnd.Play();
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int State = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString());
        if (Chapter == 1 && State == 0)
        {
            // WatchVideo treats a ChapterIndex of 9000 or more as a plot key used directly, so
            // this makes the next WatchVideo stream plot "9900".
            Singleton<Global>.Instance.ChapterIndex = 9900;
        }
        if (Chapter >= 1)
        {
            // A missing flagObj or point field is treated the same as zero points.
            if (Singleton<Global>.Instance.PlayerData.GetField("flagObj") &&
                Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("point"))
            {
                int PointCount = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("point").ToString());
                Debug.Log("Point Count: " + PointCount);
                if (PointCount > 0)
                {
                    StartCoroutine(Singleton<MsgHandle>.Instance.SendUnlockChapterMsg(UnlockChapterAck));
                }
                else
                {
                    adMgr.ShowAdVideoByType(VideoType.UnlockChapter);
                    return;
                }
            }
            else
            {
                adMgr.ShowAdVideoByType(VideoType.UnlockChapter);
                return;
            }
        }
        else
        {
            StartCoroutine(Singleton<MsgHandle>.Instance.SendUnlockChapterMsg(UnlockChapterAck));
        }
    }

    void OnAgainBtn()
    {
        ClickSnd.Play();
        // The replay starts at once only after the FreeReplay flag is set by
        // OnAdVideoCloseUnlockReplay. Otherwise the unlock window is shown for an ad.
        int CurReplay = PlayerPrefs.GetInt(Singleton<Global>.Instance.FreeReplay, 0);
        if (CurReplay == 1)
        {
            // WatchAgainAck opens ChapterTitleUI only when the server reply has no error field.
            StartCoroutine(Singleton<MsgHandle>.Instance.SendWatchAgainMsg(Singleton<Global>.Instance.ChapterIndex, WatchAgainAck));
        }
        else
        {
            if (_UnlockUI)
            {
                _UnlockUI.FillInfo(VideoType.UnlockReplay);
            }
            if (UnlockWnd)
            {
                UnlockWnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the title UI with no server call, applying the same chapter-1 plot override as
    /// OnStartBtn.
    /// </summary>
    void OnContinueBtn()
    {
        ClickSnd.Play();
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int State = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString());
        if (Chapter == 1 && State == 0)
        {
            Singleton<Global>.Instance.ChapterIndex = 9900;
        }
        ChapterTitleUI.SetActive(true);
    }

    void OnLoveTestBtn()
    {
        ClickSnd.Play();
        // FreeTest is set by OnAdVideoCloseUnlockTest and persists in PlayerPrefs after that.
        int CurReview = PlayerPrefs.GetInt(Singleton<Global>.Instance.FreeTest, 0);
        if (CurReview == 1)
        {
            LoveTestUI.SetActive(true);
        }
        else
        {
            if (_UnlockUI)
            {
                _UnlockUI.FillInfo(VideoType.UnlockTest);
            }
            if (UnlockWnd)
            {
                UnlockWnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Does not capture the screen. It switches to the recording window, runs a two-second fill on
    /// the bar, then downloads a share video and hands it to adMgr.ShareDY.
    /// </summary>
    void ScreenRecordStart()
    {

        Debug.Log("Main Start Rec");

        if (RecStartWnd)
        {
            RecStartWnd.SetActive(false);
        }
        if (RecordingWnd)
        {
            RecordingWnd.SetActive(true);
        }
        if (RecordingBar)
        {
            RecordingBar.fillAmount = 0;
            RecordingBar.DOFillAmount(1, 2.0f);
        }

        // Falls back to "share_1" when the list has not arrived, has no shareVideo field, or lacks
        // the picked key.
        if (Singleton<Global>.Instance.ShareVideoData)
        {
            string moviename = "share_1";
            JSONObject _movie = Singleton<Global>.Instance.ShareVideoData.GetField("shareVideo");
            if (_movie)
            {
                int count = _movie.Count;
                // The integer Random.Range excludes its upper bound, so this picks 0..count-1 and
                // the key is 1..count. The list is expected to use keys "1".."count".
                int rand = UnityEngine.Random.Range(0, count);
                JSONObject m_video = _movie.GetField((rand + 1).ToString());
                if (m_video)
                {
                    StartCoroutine(DownLoadFile(m_video.GetField("name").ToString()));
                }
                else
                {
                    StartCoroutine(DownLoadFile(moviename));
                }
            }
            else
            {
                StartCoroutine(DownLoadFile(moviename));
            }
        }
        else
        {
            string moviename = "share_1";
            StartCoroutine(DownLoadFile(moviename));
        }
    }

    /// <summary>
    /// On a download error it logs, closes RecWnd and stops without sharing. On success it writes
    /// the bytes under persistentDataPath with the same file name, and passes the bare name, not
    /// the path, to ShareDY.
    /// </summary>
    IEnumerator DownLoadFile(string FileName)
    {
        WWW www = new WWW("https://cdn.videohost.example/propose/share_movie/" + FileName + ".mp4");
        yield return www;
        if (www.error != null)
        {
            Debug.Log("www with error:" + www.error);

            if (RecWnd)
            {
                RecWnd.SetActive(false);
            }

            yield break;
        }
        string writePath = Application.persistentDataPath + "/" + FileName + ".mp4";
        // FileMode.Create truncates, so an older, longer file leaves no bytes behind.
        FileStream fs1 = File.Open(writePath, FileMode.Create);
        // Writes bytesDownloaded bytes from the downloaded buffer.
        fs1.Write(www.bytes, 0, www.bytesDownloaded);
        fs1.Close();

        adMgr.ShareDY(FileName);

        if (RecWnd)
        {
            RecWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Closes RecWnd, then forwards its string argument to ShareDY as-is.
    /// </summary>
    void MediaSaveCallback(string error)
    {
        if (RecWnd)
        {
            RecWnd.SetActive(false);
        }
        adMgr.ShareDY(error);
        Debug.Log("MediaSaveCallback:" + error);
    }

    void OnRecCloseButton()
    {
        if (RecWnd)
        {
            RecWnd.SetActive(false);
        }
    }

    void OnDYShareSucBtn()
    {
        if (DYShareSucWnd)
        {
            DYShareSucWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Compares the number of ad price claims in flagObj.advPrice with the limit under key "101".
    /// Example: limit 5 and 5 claims opens TipsUI; 4 claims opens TipsForTicketUI. flagObj must be
    /// present here.
    /// </summary>
    void OnGetTicketBtn()
    {
        ClickSnd.Play();
        int PriceCount = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("advPrice").ToString());

        int CanClickMaxCount = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("101").GetField("value").ToString());
        if (PriceCount >= CanClickMaxCount)
        {
            Debug.Log("TipsForTicketNull");
            TipsUI.SetActive(true);
        }
        else
        {
            Debug.Log("TipsForTicket");
            TipsForTicketUI.SetActive(true);
        }
    }

    /// <summary>
    /// Chooses the action button from the player's chapter and the selected Global.ChapterIndex. A
    /// passed chapter shows Again. The current chapter shows Again if finished, Continue if not.
    /// The chapter right after a finished one shows Start. Any other chapter shows no button.
    /// </summary>
    void UpdateButtonState()
    {
        int Chapter = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        if (Chapter > Singleton<Global>.Instance.ChapterIndex)//如果已经玩过
        {
            AgainBtn.gameObject.SetActive(true);
            StartBtn.gameObject.SetActive(false);
            ContinueBtn.gameObject.SetActive(false);
        }
        else if (Chapter == Singleton<Global>.Instance.ChapterIndex)//当前关卡
        {
            if (int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString()) > 0)
            {
                AgainBtn.gameObject.SetActive(true);
                StartBtn.gameObject.SetActive(false);
                ContinueBtn.gameObject.SetActive(false);
            }
            else
            {
                AgainBtn.gameObject.SetActive(false);
                StartBtn.gameObject.SetActive(false);
                ContinueBtn.gameObject.SetActive(true);
            }

        }
        else
        {
            if (int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("state").ToString()) > 0)
            {
                if (Singleton<Global>.Instance.ChapterIndex == (Chapter + 1))//可解锁的关卡
                {
                    AgainBtn.gameObject.SetActive(false);
                    StartBtn.gameObject.SetActive(true);
                    ContinueBtn.gameObject.SetActive(false);
                }
                else
                {
                    AgainBtn.gameObject.SetActive(false);
                    StartBtn.gameObject.SetActive(false);
                    ContinueBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                AgainBtn.gameObject.SetActive(false);
                StartBtn.gameObject.SetActive(false);
                ContinueBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the plot's "shortmovie" entry. The previous PlotID moves to LastPlotID before being
    /// replaced, and EndReached later reads the new PlotID to choose the follow-up UI.
    /// </summary>
    public void ShortMovieByPlot(int Plot)
    {
        BGM.Stop();
        IsPlaying = true;
        VideoUI.SetActive(true);
        // The mask stays up until PrepareCompleted hides it.
        VideoMask.SetActive(true);
        JSONObject PlotDataTable = Singleton<ConfigTable>.Instance.PlotDataTable;

        string movieName = string.Empty;
        Singleton<Global>.Instance.LastPlotID = Singleton<Global>.Instance.PlotID;
        Singleton<Global>.Instance.PlotID = Plot;

        AudioSource m_AudioSource = vp.gameObject.GetComponent<AudioSource>();
        vp.SetTargetAudioSource(0, m_AudioSource);

        // Chapter 1, and any index below 1, uses a bundled clip from Resources. Higher indexes,
        // including the 9900 override, stream from the HD or SD folder chosen by CurHD.
        if (Singleton<Global>.Instance.ChapterIndex == 1)
        {
            movieName = "video/" + PlotDataTable.GetField(Plot.ToString()).GetField("shortmovie").ToString();
            vp.source = VideoSource.VideoClip;
            vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
        }
        else if (Singleton<Global>.Instance.ChapterIndex > 1)
        {
            int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.CurHD, 0);
            if (CurHD == 1)
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_hd/" + PlotDataTable.GetField(Plot.ToString()).GetField("shortmovie").ToString() + ".mp4";
            }
            else
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_sd/" + PlotDataTable.GetField(Plot.ToString()).GetField("shortmovie").ToString() + ".mp4";
            }
            vp.source = VideoSource.Url;
            vp.url = movieName;
            vp.controlledAudioTrackCount = 1;
            vp.SetTargetAudioSource(0, m_AudioSource);
        }
        else
        {
            movieName = "video/" + PlotDataTable.GetField(Plot.ToString()).GetField("shortmovie").ToString();
            vp.source = VideoSource.VideoClip;
            vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
        }
        _VideoUI.SetSkipEnable();
        Debug.Log("play plot video:" + movieName);

        vp.IsAudioTrackEnabled(0);
        JSONObject isNew = Singleton<Global>.Instance.PlayerData.GetField("isNew");
        // The analytics event is sent only when PlayerData.isNew is exactly 1.
        if (isNew && int.Parse(isNew.ToString()) == 1)
        {
            LGLogManager.OnEventV3("gt_start_play", "{ lev:\"1\", ectype_id:" + Singleton<Global>.Instance.ChapterIndex.ToString() + "}");
        }

        vp.Play();
    }

    /// <summary>
    /// Works the same way as ShortMovieByPlot, but reads the plot's "movie" field instead of
    /// "shortmovie".
    /// </summary>
    public void WatchVideoByPlot(int Plot)
    {
        BGM.Stop();
        IsPlaying = true;
        VideoUI.SetActive(true);
        VideoMask.SetActive(true);
        JSONObject PlotDataTable = Singleton<ConfigTable>.Instance.PlotDataTable;

        string movieName = string.Empty;
        Singleton<Global>.Instance.LastPlotID = Singleton<Global>.Instance.PlotID;
        Singleton<Global>.Instance.PlotID = Plot;

        AudioSource m_AudioSource = vp.gameObject.GetComponent<AudioSource>();
        vp.SetTargetAudioSource(0, m_AudioSource);

        if (Singleton<Global>.Instance.ChapterIndex == 1)
        {
            movieName = "video/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString();
            vp.source = VideoSource.VideoClip;
            vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
        }
        else if (Singleton<Global>.Instance.ChapterIndex > 1)
        {
            int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.CurHD, 0);
            if (CurHD == 1)
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_hd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
            }
            else
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_sd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
            }
            vp.source = VideoSource.Url;
            vp.url = movieName;
            vp.controlledAudioTrackCount = 1;
            vp.SetTargetAudioSource(0, m_AudioSource);
        }
        else
        {
            movieName = "video/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString();
            vp.source = VideoSource.VideoClip;
            vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
        }
        _VideoUI.SetSkipEnable();
        Debug.Log("play plot video:" + movieName);

        vp.IsAudioTrackEnabled(0);
        JSONObject isNew = Singleton<Global>.Instance.PlayerData.GetField("isNew");
        if (isNew && int.Parse(isNew.ToString()) == 1)
        {
            LGLogManager.OnEventV3("gt_start_play", "{ lev:\"1\", ectype_id:" + Singleton<Global>.Instance.ChapterIndex.ToString() + "}");
        }

        vp.Play();
    }

    /// <summary>
    /// Plays the main movie for Global.ChapterIndex and sets PlotID to match, without touching
    /// LastPlotID. Index 1 uses plot key "1" as a bundled clip. Other indexes below 9000 use
    /// index*100, so chapter 4 streams plot "400", while index 0 or less loads a bundled clip.
    /// Indexes of 9000 or more are used as the plot key directly and always stream.
    /// </summary>
    public void WatchVideo()
    {
        BGM.Stop();
        IsPlaying = true;
        VideoUI.SetActive(true);
        VideoMask.SetActive(true);
        JSONObject PlotDataTable = Singleton<ConfigTable>.Instance.PlotDataTable;
        string movieName = string.Empty;

        AudioSource m_AudioSource = vp.gameObject.GetComponent<AudioSource>();
        vp.SetTargetAudioSource(0, m_AudioSource);

        if (Singleton<Global>.Instance.ChapterIndex == 1)
        {
            movieName = "video/" + PlotDataTable.GetField(Singleton<Global>.Instance.ChapterIndex.ToString()).GetField("movie").ToString();
            Singleton<Global>.Instance.PlotID = Singleton<Global>.Instance.ChapterIndex;

            vp.source = VideoSource.VideoClip;
            vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
        }
        else if (Singleton<Global>.Instance.ChapterIndex < 9000)
        {
            int Plot = Singleton<Global>.Instance.ChapterIndex * 100;
            Singleton<Global>.Instance.PlotID = Plot;
            if (Singleton<Global>.Instance.ChapterIndex > 1)
            {
                int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.CurHD, 0);
                if (CurHD == 1)
                {
                    movieName = "https://cdn.videohost.example/propose/movie_app_hd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
                }
                else
                {
                    movieName = "https://cdn.videohost.example/propose/movie_app_sd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
                }
                vp.source = VideoSource.Url;
                vp.url = movieName;
                vp.controlledAudioTrackCount = 1;
                vp.SetTargetAudioSource(0, m_AudioSource);
            }
            else
            {
                movieName = "video/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString();
                vp.source = VideoSource.VideoClip;
                vp.clip = Resources.Load(movieName, typeof(VideoClip)) as VideoClip;
            }
        }
        else
        {
            int Plot = Singleton<Global>.Instance.ChapterIndex;
            Singleton<Global>.Instance.PlotID = Plot;

            int CurHD = PlayerPrefs.GetInt(Singleton<Global>.Instance.CurHD, 0);
            if (CurHD == 1)
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_hd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
            }
            else
            {
                movieName = "https://cdn.videohost.example/propose/movie_app_sd/" + PlotDataTable.GetField(Plot.ToString()).GetField("movie").ToString() + ".mp4";
            }
            vp.source = VideoSource.Url;
            vp.url = movieName;
            vp.controlledAudioTrackCount = 1;
            vp.SetTargetAudioSource(0, m_AudioSource);
        }
        _VideoUI.SetSkipEnable();

        JSONObject isNew = Singleton<Global>.Instance.PlayerData.GetField("isNew");
        if (isNew && int.Parse(isNew.ToString()) == 1)
        {
            LGLogManager.OnEventV3("开始播放视频" + Singleton<Global>.Instance.ChapterIndex.ToString(), "开始播放视频");
        }

        Debug.Log("play video:" + movieName);

        vp.IsAudioTrackEnabled(0);
        vp.Play();
    }

    /// <summary>
    /// Hides the video UI and resumes the background music, but leaves the player itself untouched.
    /// </summary>
    public void HideVideo()
    {
        VideoUI.SetActive(false);
        BGM.Play();
        IsPlaying = false;
    }

    /// <summary>
    /// EndReached never reads its parameter, which only shadows the field, so passing null is fine.
    /// </summary>
    public void SkipEnd()
    {
        vp.Stop();
        EndReached(null);
    }

    /// <summary>
    /// For normal playback, the current plot's showui value decides what follows. 1 opens
    /// QuestionUI; 2, 3, 5 and 6 open ChoiceUI; any other value opens nothing and leaves the skip
    /// button up. PlotID must be a key of PlotDataTable with a showui field. A review playback
    /// instead clears the review flag and hides VideoUI.
    /// </summary>
    public void EndReached(VideoPlayer vp)
    {
        IsPlaying = false;

        if (!Singleton<Global>.Instance.IsReviewVideo)
        {
            int ShowUI = int.Parse(Singleton<ConfigTable>.Instance.PlotDataTable.GetField(Singleton<Global>.Instance.PlotID.ToString()).GetField("showui").ToString());
            Debug.Log("ShowUI:" + ShowUI + ", PlotID:" + Singleton<Global>.Instance.PlotID);

            if (ShowUI == 1)
            {
                _VideoUI.HideSkip();
                QuestionUI.SetActive(true);
            }
            else if (ShowUI == 2)
            {
                _VideoUI.HideSkip();
                ChoiceUI.SetActive(true);
            }
            else if (ShowUI == 3)
            {
                _VideoUI.HideSkip();
                ChoiceUI.SetActive(true);
            }
            else if (ShowUI == 5)
            {
                _VideoUI.HideSkip();
                ChoiceUI.SetActive(true);
            }
            else if (ShowUI == 6)
            {
                _VideoUI.HideSkip();
                ChoiceUI.SetActive(true);
            }
        }
        else
        {
            Singleton<Global>.Instance.IsReviewVideo = false;
            VideoUI.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when a Prepare call finishes, for example the one made when the app returns to the
    /// foreground. The parameter shadows the field but refers to the prepared player.
    /// </summary>
    private void PrepareCompleted(VideoPlayer vp)
    {
        VideoMask.SetActive(false);
        vp.Play();

        Debug.Log("frame ready");
    }

    void FrameReady(VideoPlayer vp)
    {
    }

    /// <summary>
    /// After a general ad closes, it asks the server for the price reward. OnPriceAck then updates
    /// the data and shows the bonus.
    /// </summary>
    public void OnAdVideoClose()
    {
        StartCoroutine(Singleton<MsgHandle>.Instance.SendPriceMsg(OnPriceAck));
    }

    /// <summary>
    /// Sets the persistent FreeReplay flag and opens the title UI directly, without sending the
    /// watch-again message.
    /// </summary>
    public void OnAdVideoCloseUnlockReplay()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
        PlayerPrefs.SetInt(Singleton<Global>.Instance.FreeReplay, 1);

        ChapterTitleUI.SetActive(true);
    }

    public void OnAdVideoCloseUnlockReview()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
        PlayerPrefs.SetInt(Singleton<Global>.Instance.FreeReview, 1);
        if (ReviewUI)
        {
            ReviewUI.SetActive(true);
        }
    }

    public void OnAdVideoCloseUnlockTest()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
        PlayerPrefs.SetInt(Singleton<Global>.Instance.FreeTest, 1);
        LoveTestUI.SetActive(true);
    }

    public void OnAdVideoCloseUnlockChapter()
    {
        StartCoroutine(Singleton<MsgHandle>.Instance.SendUnlockChapterMsg(UnlockChapterAck));
    }


    /// <summary>
    /// Sets both flags, so later HD clicks skip the ad and streamed videos come from the HD folder.
    /// RefreshUI redraws the SD/HD sprites.
    /// </summary>
    public void OnAdVideoCloseUnlockHD()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
        PlayerPrefs.SetInt(Singleton<Global>.Instance.FreeHD, 1);
        PlayerPrefs.SetInt(Singleton<Global>.Instance.CurHD, 1);
        RefreshUI();
    }

    public void OnAdVideoFailed()
    {

    }

    /// <summary>
    /// Only closes the window. The FreeHD flag stays unset, so the next HD click asks for the ad
    /// again.
    /// </summary>
    public void OnUnlockHDFailed()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
    }

    /// <summary>
    /// The replay request is sent even when the replay ad fails, so the player replays
    /// regardless.
    /// </summary>
    public void OnUnlockReplayFailed()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
        StartCoroutine(Singleton<MsgHandle>.Instance.SendWatchAgainMsg(Singleton<Global>.Instance.ChapterIndex, WatchAgainAck));
    }

    public void OnUnlockReviewFailed()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
    }

    public void OnUnlockTestFailed()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the window without sending the unlock request, so the chapter stays locked.
    /// </summary>
    public void OnUnlockChapterFailed()
    {
        if (UnlockWnd)
        {
            UnlockWnd.SetActive(false);
        }
    }

    /// <summary>
    /// Despite its name, the parameter is the pause state: true when the app goes to the
    /// background. On return, Stop rewinds the video and Prepare leads to PrepareCompleted, so the
    /// video restarts from the start.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus)//暂停
        {
            Debug.Log("进入后台");
            if (vp && IsPlaying)
            {
                vp.Pause();
            }
        }
        else
        {
            Debug.Log("进入前台");
            if (vp && IsPlaying)
            {
                Debug.Log("set play");
                vp.Stop();
                vp.Prepare();
            }
        }
    }

    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(1f);

        if (vp)
        {
            vp.Prepare();
        }
    }

    /// <summary>
    /// Counts the recovery timer down once per second and shows it as minutes and seconds. Example:
    /// 125 shows "2:05" plus the recovery amount from key "106". The ticket count itself is not
    /// changed here; new values arrive with server replies such as KeepLiveAck.
    /// </summary>
    IEnumerator HeartRecoverTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            if (CountdownTime > 0)
            {
                int hour = CountdownTime / 3600;
                int min = (CountdownTime % 3600) / 60;
                int sec = (CountdownTime % 3600) % 60;
                int RecoverPoint = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("106").GetField("value").ToString());
                TimeToRecoverTxt.text = min + ":" + (sec < 10 ? "0" + sec : sec.ToString()) + "后+" + RecoverPoint;

                CountdownTime--;
            }
            else
            {
                // At zero or below, and while tickets are under the cap, a full duration is added
                // back. Example: -700 with duration 600 becomes -100, which is still not positive,
                // so the next tick adds 600 again and gives 500.
                int MaxCanRecoverPoint = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("104").GetField("value").ToString());
                int CurPoint = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("ticket").ToString());
                if (CurPoint < MaxCanRecoverPoint)
                {
                    int RecoverDuration = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("105").GetField("value").ToString());
                    CountdownTime = CountdownTime + RecoverDuration;
                }
            }
        }
    }

    /// <summary>
    /// Parses the reply as JSON. A reply with an error field is only logged. On success, propose is
    /// replaced as a whole and flagObj only when present, so a missing flagObj keeps the old one.
    /// It redraws the tickets and opens the title UI, but does not rebuild the cards and tabs.
    /// </summary>
    void UnlockChapterAck(WWW msgData)
    {
        Debug.Log("UnlockChapterAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
            Debug.Log("解锁新章节失败");
        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));
            if (result.GetField("flagObj"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("flagObj", result.GetField("flagObj"));
            }
            UpdateHeart();

            ChapterTitleUI.SetActive(true);
        }
    }

    /// <summary>
    /// Error replies are ignored. On success it logs the replay event, replaces propose, redraws
    /// the tickets and opens the title UI.
    /// </summary>
    void WatchAgainAck(WWW msgData)
    {
        Debug.Log("WatchAgainAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            LGLogManager.OnEventV3("gt_start_play", "{ lev:\"2\", ectype_id:" + Singleton<Global>.Instance.ChapterIndex.ToString() + "}");

            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));
            UpdateHeart();

            ChapterTitleUI.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces propose every 15 seconds, but only redraws the ticket display. The countdown is
    /// recomputed only when RefreshUI runs.
    /// </summary>
    void KeepLiveAck(WWW msgData)
    {
        Debug.Log("KeepLiveAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));

            UpdateHeart();
        }
    }

    /// <summary>
    /// A full RefreshUI follows, so progress, chapter selection, buttons and the countdown all come
    /// from the new propose record.
    /// </summary>
    public void PassChapterAck(WWW msgData)
    {
        Debug.Log("PassChapterAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));

            RefreshUI();
        }
    }

    /// <summary>
    /// The reward amount is read by position, as the third element of the first dropAry entry, and
    /// shown in BonusUI after the screen is redrawn.
    /// </summary>
    public void OnPriceAck(WWW msgData)
    {
        Debug.Log("OnPriceAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));
            if (result.GetField("flagObj"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("flagObj", result.GetField("flagObj"));
            }

            RefreshUI();

            int Ticket = int.Parse(result.GetField("dropAry").list[0].list[2].ToString());
            if (_BonusUI)
            {
                _BonusUI.gameObject.SetActive(true);
                _BonusUI.FillInfo(Ticket);
            }
        }
    }

    /// <summary>
    /// plotChoice, like flagObj, replaces the stored value only when the reply contains it.
    /// </summary>
    public void OnPlotOverAck(WWW msgData)
    {
        Debug.Log("OnPlotOverAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));
            if (result.GetField("flagObj"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("flagObj", result.GetField("flagObj"));
            }
            if (result.GetField("plotChoice"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("plotChoice", result.GetField("plotChoice"));
            }

            RefreshUI();
        }
    }

    /// <summary>
    /// Here propose is optional too. After redrawing, it shows the share success window, which
    /// OnDYShareSucBtn closes.
    /// </summary>
    public void OnAddPointAck(WWW msgData)
    {
        Debug.Log("OnAddPointAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            if (result.GetField("propose"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("propose", result.GetField("propose"));
            }

            if (result.GetField("flagObj"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("flagObj", result.GetField("flagObj"));
            }
            if (result.GetField("plotChoice"))
            {
                Singleton<Global>.Instance.PlayerData.SetField("plotChoice", result.GetField("plotChoice"));
            }

            RefreshUI();

            if (DYShareSucWnd)
            {
                DYShareSucWnd.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Keeps the whole reply. ScreenRecordStart reads its shareVideo field, which it expects to use
    /// keys "1".."n".
    /// </summary>
    public void OnGetShareVideoAck(WWW msgData)
    {
        Debug.Log("OnGetShareVideoAck:" + msgData.text);

        JSONObject result = new JSONObject(msgData.text);
        if (result.GetField("error") != null)
        {
        }
        else
        {
            Singleton<Global>.Instance.ShareVideoData = result;
        }
    }
}
