/*
 * Drives a plot choice screen: each time it is enabled it reads the player's saved picks for the
 * current plot and that plot's config entry. From these it decides which choice marks, percent
 * tips, question and option images to show, and whether the reward-ad button appears, then plays
 * an entry animation. Picking A or B plays a click sound, sends the pick through coroutines run on
 * ChapterMain, hides the screen and asks ChapterMain to play the video of the plot resolved from
 * the config "ending" field. AnswerCount is set in OnEnable and later read by PlayAnim and
 * ShowNext, so OnEnable must run before a pick is handled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestionUI : MonoBehaviour {

    public Button QuestionABtn;
    public Button QuestionBBtn;
    public Button PayAnswerBtn;

    public Text ChoiceATipsTxt;
    public Text ChoiceBTipsTxt;

    /// <summary>
    /// Mark images for a choice the player has already picked; OnEnable shows them only when the
    /// saved pick count is above 0, and their sprite comes from the plot's "choose" config.
    /// </summary>
    public Image ChoiceAState;
    public Image ChoiceBState;

    /// <summary>
    /// Tip nodes shown in place of the marks when no pick is saved; the ad close handler hides them
    /// to reveal both marks.
    /// </summary>
    public GameObject ChoiceATipsNode;
    public GameObject ChoiceBTipsNode;

    public GameObject IsChoiceA;
    public GameObject IsChoiceB;

    public Image ChoiceATxtImg;
    public Image ChoiceBTxtImg;

    public GameObject TipsUI;

    public Image ChatperTitle;

    public GameObject ChoiceUI;

    public ChapterMain _ChapterMain;

    public GameObject AnswerANode;
    public GameObject AnswerBNode;

    public GameObject RoleNode;

    public GameObject WenHao1;
    public GameObject WenHao2;

    public VideoUI _VideoUI;
    /// <summary>
    /// Set in OnEnable to 1 or 2 from the "option" field. When a plot has no "option", it keeps its
    /// previous value, which is 0 on the first enable.
    /// </summary>
    private int AnswerCount;

    /// <summary>
    /// One AudioSource is reused for every sound, so each Play replaces the clip that was running,
    /// such as a click cutting off the entry sound.
    /// </summary>
    public AudioSource AS;

    public AdMgr adMgr;

	// Use this for initialization
	void Start () {
        // Listeners are added in Start, which runs once, rather than in OnEnable, which runs on
        // every show, so a click is not handled more than once.
        QuestionABtn.onClick.AddListener(OnQuestionA);
        QuestionBBtn.onClick.AddListener(OnQuestionB);

        PayAnswerBtn.onClick.AddListener(OnPayAnswer);
	}

    void OnEnable()
    {
        // Starts true and is cleared when either choice has a saved count above 0 or the plot has
        // no "choose" entry. The pay button therefore shows only for unanswered plots that define
        // "choose".
        bool IsNeedPay = true;
        // Saved picks are keyed by the plot ID as text, and each record holds counts under "0" for
        // A and "1" for B. For example, {"0":1} shows A's mark, keeps B's tips and hides the pay
        // button.
        JSONObject PlotData = Global.Instance.PlayerData.GetField("plotChoice").GetField(Global.Instance.PlotID.ToString());

        if (PlotData)
        {
            JSONObject ChoiceDataA = PlotData.GetField("0");
            // The truth test is false for a missing field; a present value must parse as an
            // integer or int.Parse throws.
            if (ChoiceDataA && int.Parse(ChoiceDataA.ToString()) > 0)
            {
                ChoiceAState.gameObject.SetActive(true);

                ChoiceATipsNode.SetActive(false);
                ChoiceATipsTxt.gameObject.SetActive(false);

                IsNeedPay = false;
            }
            else
            {
                ChoiceAState.gameObject.SetActive(false);

                ChoiceATipsNode.SetActive(true);
                ChoiceATipsTxt.gameObject.SetActive(true);
            }

            JSONObject ChoiceDataB = PlotData.GetField("1");
            if (ChoiceDataB && int.Parse(ChoiceDataB.ToString()) > 0)
            {
                ChoiceBState.gameObject.SetActive(true);

                ChoiceBTipsNode.SetActive(false);
                ChoiceBTipsTxt.gameObject.SetActive(false);

                IsNeedPay = false;
            }
            else
            {
                ChoiceBState.gameObject.SetActive(false);

                ChoiceBTipsNode.SetActive(true);
                ChoiceBTipsTxt.gameObject.SetActive(true);
            }
        }
        else
        {
            // No record for this plot yet: no marks, both tips.
            ChoiceAState.gameObject.SetActive(false);
            ChoiceATipsNode.SetActive(true);
            ChoiceATipsTxt.gameObject.SetActive(true);
            ChoiceBState.gameObject.SetActive(false);
            ChoiceBTipsNode.SetActive(true);
            ChoiceBTipsTxt.gameObject.SetActive(true);
        }

        // Mirrors the state marks that the branches above just set.
        IsChoiceA.SetActive(ChoiceAState.gameObject.activeSelf);
        IsChoiceB.SetActive(ChoiceBState.gameObject.activeSelf);

        // "choose" is either one number, which gives only A the bg_33 sprite and leaves B's sprite
        // as it was, or a list with one flag per choice. A flag of 1 selects bg_33 and any other
        // value selects bg_32.
        JSONObject PlotChoose = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("choose");
        if (PlotChoose)
        {
            if (PlotChoose.type == JSONObject.Type.NUMBER)
            {
                ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
            }
            else
            {
                // The list form must hold at least two entries, since both index 0 and index 1 are
                // read.
                if (PlotChoose.list[0] && int.Parse(PlotChoose.list[0].ToString()) == 1)
                {
                    ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                }
                else
                {
                    ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                }

                if (PlotChoose.list[1] && int.Parse(PlotChoose.list[1].ToString()) == 1)
                {
                    ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                }
                else
                {
                    ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                }
            }
        }
        else
        {
            IsNeedPay = false;
        }

        if (IsNeedPay)
        {
            PayAnswerBtn.gameObject.SetActive(true);
        }
        else
        {
            PayAnswerBtn.gameObject.SetActive(false);
        }

        // With a one-entry "percent" list only A's tip text is set, and B's text keeps whatever it
        // held before. Each value is concatenated before the suffix, so 35 yields a label starting
        // "35%".
        JSONObject PlotPercent = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("percent");
        if (PlotPercent)
        {
            if (PlotPercent.list.Count == 1)
            {
                if (PlotPercent.list[0])
                {
                    ChoiceATipsTxt.text = PlotPercent.list[0] + "%的人选择";
                }
            }
            else
            {
                if (PlotPercent.list[0])
                {
                    ChoiceATipsTxt.text = PlotPercent.list[0] + "%的人选择";
                }

                if (PlotPercent.list[1])
                {
                    ChoiceBTipsTxt.text = PlotPercent.list[1] + "%的人选择";
                }
            }
        }

        JSONObject PlotQuestion = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("question");
        if (PlotQuestion)
        {
            ChatperTitle.sprite = Global.Instance.LoadTexRes("ui/playing_img/" + PlotQuestion.str);
        }

        // "option" is a string for a single answer or a list of one or two image names. A list of
        // any other length changes neither the answer nodes nor AnswerCount.
        JSONObject PlotOption = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("option");
        if (PlotOption != null)
        {
            if (PlotOption.type == JSONObject.Type.STRING)
            {
                ChoiceATxtImg.sprite = Global.Instance.LoadTexRes("ui/playing_img/" + PlotOption.str);
                AnswerANode.SetActive(true);
                AnswerBNode.SetActive(false);
                AnswerCount = 1;
            }
            else
            {
                if (PlotOption.list.Count == 1)
                {
                    if (PlotOption.list[0])
                    {
                        ChoiceATxtImg.sprite = Global.Instance.LoadTexRes("ui/playing_img/" + PlotOption.list[0].ToString());
                    }
                    AnswerCount = 1;

                    AnswerANode.SetActive(true);
                    AnswerBNode.SetActive(false);
                }
                else if (PlotOption.list.Count == 2)
                {
                    AnswerCount = 2;

                    AnswerANode.SetActive(true);
                    AnswerBNode.SetActive(true);

                    if (PlotOption.list[0])
                    {
                        ChoiceATxtImg.sprite = Global.Instance.LoadTexRes("ui/playing_img/" + PlotOption.list[0].ToString());
                    }

                    if (PlotOption.list[1])
                    {
                        ChoiceBTxtImg.sprite = Global.Instance.LoadTexRes("ui/playing_img/" + PlotOption.list[1].ToString());
                    }
                }
            }
        }

        // Called last because the layout PlayAnim picks depends on the AnswerCount just set.
        PlayAnim();
    }

    void Update () {
		
	}

    /// <summary>
    /// Resets every start pose before tweening, so each enable replays from the same state. The
    /// role slides from x -500 to -260 in 0.5s, the two question marks pop at 0.5s and 0.7s, and
    /// the title fades in while shrinking from double width at 0.5s. The answer and pay nodes slide
    /// in from x 1000 afterwards.
    /// </summary>
    private void PlayAnim()
    {
        RoleNode.transform.localPosition = new Vector3(-500, -450, 0);
        Tween RoleComeTween = RoleNode.transform.DOLocalMoveX(-260, 0.5f);
        RoleComeTween.SetEase(Ease.OutBounce);
        // The completion callback fires when the role lands at about 0.5s and swaps in a second
        // clip on the shared AudioSource.
        RoleComeTween.onComplete = OnRoleAnimComplete;

        WenHao1.transform.localScale = new Vector3(0, 0, 1);
        WenHao2.transform.localScale = new Vector3(0, 0, 1);

        AudioClip clip = Resources.Load("sound/effect/ending_man", typeof(AudioClip)) as AudioClip;
        AS.clip = clip;
        AS.Play();

        Tween WenHaoTween1 = WenHao1.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        WenHaoTween1.SetDelay(0.5f);
        WenHaoTween1.SetEase(Ease.OutBack);

        Tween WenHaoTween2 = WenHao2.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
        WenHaoTween2.SetDelay(0.7f);
        WenHaoTween2.SetEase(Ease.OutBack);

        ChatperTitle.color = new Color(1, 1, 1, 0);
        // Color channels run 0 to 1 and are not clamped, so the fade ends at an alpha of 1.
        Tween ChatperTitleTween = ChatperTitle.DOColor(new Color(1, 1, 1, 1), 0.6f);
        ChatperTitleTween.SetEase(Ease.OutBounce);
        ChatperTitleTween.SetDelay(0.5f);

        ChatperTitle.gameObject.transform.localScale = new Vector3(2, 1, 1);
        Tween ChatperTitleTween2 = ChatperTitle.gameObject.transform.DOScaleX(1f, 0.6f);
        ChatperTitleTween2.SetEase(Ease.OutBack);
        ChatperTitleTween2.SetDelay(0.5f);

        // Only a count of exactly 1 takes the one-answer layout; 0 and 2 both use the two-answer
        // layout. With one answer, A starts at 0.9s and the pay button at 1.1s. With two, B
        // follows A at 1.2s and the pay button at 1.5s.
        if(AnswerCount == 1)
        {
            AnswerANode.transform.localPosition = new Vector3(1000, -333, 0);
            AnswerANode.transform.localScale = new Vector3(2, 1, 1);

            Tween AnswerATween = AnswerANode.transform.DOScaleX(1f, 0.5f);
            AnswerATween.SetEase(Ease.OutBack);
            AnswerATween.SetDelay(0.9f);

            Tween AnswerATweenX = AnswerANode.transform.DOLocalMoveX(95, 0.5f);
            AnswerATweenX.SetEase(Ease.OutBack);
            AnswerATweenX.SetDelay(0.9f);

            PayAnswerBtn.transform.localPosition = new Vector3(1000, -119, 0);
            Tween PayAnswerTween = PayAnswerBtn.transform.DOLocalMoveX(286, 0.5f);
            PayAnswerTween.SetEase(Ease.OutBack);
            PayAnswerTween.SetDelay(1.1f);
        }
        else
        {
            AnswerANode.transform.localPosition = new Vector3(1000, -333, 0);
            AnswerANode.transform.localScale = new Vector3(2, 1, 1);

            Tween AnswerATween = AnswerANode.transform.DOScaleX(1f, 0.5f);
            AnswerATween.SetEase(Ease.OutBack);
            AnswerATween.SetDelay(0.9f);

            Tween AnswerATweenX = AnswerANode.transform.DOLocalMoveX(95, 0.5f);
            AnswerATweenX.SetEase(Ease.OutBack);
            AnswerATweenX.SetDelay(0.9f);

            AnswerBNode.transform.localPosition = new Vector3(1000, -497, 0);
            AnswerBNode.transform.localScale = new Vector3(2, 1, 1);

            Tween AnswerBTween = AnswerBNode.transform.DOScaleX(1f, 0.5f);
            AnswerBTween.SetEase(Ease.OutBack);
            AnswerBTween.SetDelay(1.2f);

            Tween AnswerBTweenX = AnswerBNode.transform.DOLocalMoveX(95, 0.5f);
            AnswerBTweenX.SetEase(Ease.OutBack);
            AnswerBTweenX.SetDelay(1.2f);

            PayAnswerBtn.transform.localPosition = new Vector3(1000, -119, 0);
            Tween PayAnswerTween = PayAnswerBtn.transform.DOLocalMoveX(286, 0.5f);
            PayAnswerTween.SetEase(Ease.OutBack);
            PayAnswerTween.SetDelay(1.5f);
        }
    }

    private void OnRoleAnimComplete()
    {
        AudioClip clip = Resources.Load("sound/effect/ending_chose", typeof(AudioClip)) as AudioClip;
        AS.clip = clip;
        AS.Play();
    }

    void OnQuestionA()
    {
        AudioClip clip = Resources.Load("sound/effect/ending_click", typeof(AudioClip)) as AudioClip;
        AS.clip = clip;
        AS.Play();
        // The pick is sent as index 0 here and 1 for B, matching the "0"/"1" keys read in
        // OnEnable.
        // Run on ChapterMain, which stays active when this screen hides below.
        _ChapterMain.StartCoroutine(MsgHandle.Instance.SendPlotChooseMsg(Global.Instance.PlotID, 0));

        // The plot-over message is sent only for positive plot IDs, and its reply is handled by
        // OnPlotOverAck.
        if (Global.Instance.PlotID > 0)
        {
            _ChapterMain.StartCoroutine(MsgHandle.Instance.SendPlotOverMsg(Global.Instance.PlotID, OnPlotOverAck));
        }

        // ShowNext still works after the object is hidden, because it reads only config, saved
        // data and AnswerCount.
        this.gameObject.SetActive(false);
        ShowNext(true);
    }

    /// <summary>
    /// A reply carrying any "error" field leaves player data untouched. Otherwise "propose" is
    /// always written, while "flagObj" and "plotChoice" are copied only when present, so the next
    /// OnEnable sees the refreshed picks.
    /// </summary>
    public void OnPlotOverAck(WWW msgData)
    {
        Debug.Log("OnPlotOverAck:" + msgData.text);

        JSONObject recData = new JSONObject(msgData.text);
        if (recData.GetField("error") != null)
        {
        }
        else
        {
            Global.Instance.PlayerData.SetField("propose", recData.GetField("propose"));
            if (recData.GetField("flagObj"))
            {
                Global.Instance.PlayerData.SetField("flagObj", recData.GetField("flagObj"));
            }
            if (recData.GetField("plotChoice"))
            {
                Global.Instance.PlayerData.SetField("plotChoice", recData.GetField("plotChoice"));
            }
        }
    }

    /// <summary>
    /// Sends pick index 1 and sends no plot-over message.
    /// </summary>
    void OnQuestionB()
    {
        AudioClip clip = Resources.Load("sound/effect/ending_click", typeof(AudioClip)) as AudioClip;
        AS.clip = clip;
        AS.Play();

        _ChapterMain.StartCoroutine(MsgHandle.Instance.SendPlotChooseMsg(Global.Instance.PlotID, 1));

        this.gameObject.SetActive(false);
        ShowNext(false);
    }

    /// <summary>
    /// Only starts the reward ad; revealing the answers happens in OnAdVideoClose.
    /// </summary>
    void OnPayAnswer()
    {
        adMgr.ShowRewardAdVideo();
    }

    /// <summary>
    /// Resolves the next plot from "ending": a single value when there is one answer, otherwise a
    /// list indexed 0 for A and 1 for B. For example, with ending [12, 13] a pick of B plays plot
    /// 13. Without "ending" the next plot is 1.
    /// </summary>
    void ShowNext(bool IsChoiceA)
    {
        JSONObject PlotEnding = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("ending");
        int PlotID = 1;
        if (PlotEnding)
        {
            if(AnswerCount == 1)
            {
                PlotID = int.Parse(PlotEnding.ToString());
            }
            else
            {
                if(IsChoiceA)
                {
                    PlotID = int.Parse(PlotEnding.list[0].ToString());
                }
                else
                {
                    PlotID = int.Parse(PlotEnding.list[1].ToString());
                }
            }
        }
        
        // Both branches play the same plot; the second one also hides this screen and first checks
        // that ChapterMain is assigned.
        if (plotChooseGood(PlotID))
        {
            _ChapterMain.WatchVideoByPlot(PlotID);
        }
        else
        {
            this.gameObject.SetActive(false);
            if (_ChapterMain)
            {
                _ChapterMain.WatchVideoByPlot(PlotID);
            }
        }
    }

    /// <summary>
    /// Walks the player's saved counts for the given plot. For each index with a count of at least
    /// 1, it checks whether the current plot's "choose" flag at that index, or its single number,
    /// equals 1, and returns true on the first match. For example, saved [0,1] with choose [0,1]
    /// matches at index 1. Missing or non-list saved data returns false.
    /// </summary>
    private bool plotChooseGood(int PlotID)
    {
        JSONObject PlotChooseData = Global.Instance.PlayerData.GetField("plotChoice").GetField(PlotID.ToString());
        if (PlotChooseData && PlotChooseData.list != null)
        {
            for (int i = 0; i < PlotChooseData.list.Count; i++)
            {
                if (int.Parse(PlotChooseData.list[i].ToString()) >= 1)
                {
                    JSONObject PlotChoose = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("choose");

                    if (PlotChoose)
                    {
                        if (PlotChoose.list == null)
                        {
                            if (int.Parse(PlotChoose.ToString()) == 1)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (PlotChoose.list[i] && int.Parse(PlotChoose.list[i].ToString()) == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// On a reply without "error", applies the same sprite rule as OnEnable. Then, only when
    /// "choose" exists, it shows both marks and hides both tip nodes and the pay button; the tip
    /// texts stay as they are.
    /// </summary>
    void GetAnswerAck(WWW msgData)
    {
        Debug.Log("GetAnswerAck:" + msgData.text);

        JSONObject recData = new JSONObject(msgData.text);
        if (recData.GetField("error") != null)
        {
            Debug.Log("解锁新章节失败");
        }
        else
        {
            JSONObject PlotChoose = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("choose");

            if (PlotChoose)
            {
                if (PlotChoose.type == JSONObject.Type.NUMBER)
                {
                    ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                }
                else
                {
                    if (PlotChoose.list[0] && int.Parse(PlotChoose.list[0].ToString()) == 1)
                    {
                        ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                    }
                    else
                    {
                        ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                    }

                    if (PlotChoose.list[1] && int.Parse(PlotChoose.list[1].ToString()) == 1)
                    {
                        ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                    }
                    else
                    {
                        ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                    }
                }

                ChoiceAState.gameObject.SetActive(true);
                ChoiceBState.gameObject.SetActive(true);

                ChoiceATipsNode.SetActive(false);
                ChoiceBTipsNode.SetActive(false);

                PayAnswerBtn.gameObject.SetActive(false);
            }
        }
    }

    public void OnAdVideoFailed()
    {

    }

    /// <summary>
    /// Reveals both marks the same way a successful answer reply does, without a server call. It
    /// changes only what is visible and leaves PlayerData alone, so a later OnEnable rebuilds the
    /// view from the saved picks.
    /// </summary>
    public void OnAdVideoClose()
    {
        JSONObject PlotChoose = ConfigTable.Instance.PlotDataTable.GetField(Global.Instance.PlotID.ToString()).GetField("choose");

        if (PlotChoose)
        {
            if (PlotChoose.type == JSONObject.Type.NUMBER)
            {
                ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
            }
            else
            {
                if (PlotChoose.list[0] && int.Parse(PlotChoose.list[0].ToString()) == 1)
                {
                    ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                }
                else
                {
                    ChoiceAState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                }

                if (PlotChoose.list[1] && int.Parse(PlotChoose.list[1].ToString()) == 1)
                {
                    ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_33");
                }
                else
                {
                    ChoiceBState.sprite = Global.Instance.LoadTexRes("ui/list/lovetest_bg_32");
                }
            }

            ChoiceAState.gameObject.SetActive(true);
            ChoiceBState.gameObject.SetActive(true);

            ChoiceATipsNode.SetActive(false);
            ChoiceBTipsNode.SetActive(false);

            PayAnswerBtn.gameObject.SetActive(false);
        }
    }
}
