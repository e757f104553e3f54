/*
 * Runs the love-test result screen. Each time the screen is enabled, it looks up the config entry
 * for Global.LoveQuestionAnswer through ConfigTable.Score2Item, shows that entry's title and
 * picture sprites from ui/lovetest_img/, and shows its percent text. It then reports a new best
 * score if one was reached and requests the reward for the current score. OnAnswerPriceAck writes
 * the server's propose and flagObj objects back into Global.PlayerData, which LoveTestUI reads
 * when OnBackBtn asks it to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

//表白测试结果界面
public class LoveResultUI : MonoBehaviour
{
    /// <summary>
    /// The start page that the back button shows again.
    /// </summary>
    public GameObject LoveTestFristPage;
    public Button BackBtn;
    public Image ResultBgImg;
    public Image ResultImg;
    public Text OverheadTxt;
    public BonusUI _BonusUI;
    /// <summary>
    /// Optional reference; when it is set, the back button refreshes it so the attempt count and
    /// best score shown there come from the PlayerData that OnAnswerPriceAck updated.
    /// </summary>
    public LoveTestUI _LoveTestUI;
    public AudioSource ClickSnd;

    // Use this for initialization
    void Start () {
        BackBtn.onClick.AddListener(OnBackBtn);   //返回按钮
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
    {
        JSONObject scoreItem = Singleton<ConfigTable>.Instance.Score2Item(Singleton<Global>.Instance.LoveQuestionAnswer);
        ResultBgImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/lovetest_img/" + scoreItem.GetField("title").ToString());
        ResultImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/lovetest_img/" + scoreItem.GetField("picture").ToString());
        OverheadTxt.text = "超过了全国" + scoreItem.GetField("percent").ToString() + "%的人";

        // This is the stored best before this attempt; the ack from the reward request overwrites
        // propose later.
        int MaxAnswer = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("maxAnswer").ToString());
        // A stored maxAnswer of -1 means no finished test, so any score of 0 or more counts as a
        // new best (stored -1 with score 3 sends a report).
        if (Singleton<Global>.Instance.LoveQuestionAnswer > MaxAnswer) //上报最高答题奖励
        {
            // This request runs alongside the reward request started below, and no order is fixed
            // between them.
            StartCoroutine(Singleton<MsgHandle>.Instance.SendReportAnswerMsg(Singleton<Global>.Instance.LoveQuestionAnswer));
        }
        // Claims the reward for this score; the ack stores the new attempt count.
        StartCoroutine(Singleton<MsgHandle>.Instance.SendAnswerPriceMsg(Singleton<Global>.Instance.LoveQuestionAnswer, OnAnswerPriceAck));

        JSONObject id = scoreItem.GetField("id");
        if (id != null)
        {
            // The analytics event is tagged level 4 with the score entry's id, and it is skipped
            // when the entry has no id field.
            FenvaDex.Union.LGLogManager.OnEventV3(
                "gt_start_play",
                "{ lev:\"4\", ectype_id:" + id.ToString() + "}"
            );
        }
    }
    #region UI事件管理
    //返回按钮
    void OnBackBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
        LoveTestFristPage.SetActive(true);
        if (_LoveTestUI)
        {
            _LoveTestUI.RefreshUI();
        }
    }
    #endregion
    #region 消息发送
    void OnAnswerPriceAck(WWW msgData)
    {
        Debug.Log("AnswerPriceAck:" + msgData.text);

        JSONObject getData = new JSONObject(msgData.text);

        if (getData.GetField("error") != null)
        {

        }
        else
        {
            Singleton<Global>.Instance.PlayerData.SetField("propose", getData.GetField("propose"));
            Singleton<Global>.Instance.PlayerData.SetField("flagObj", getData.GetField("flagObj"));

            // The reward count is the third element of the first dropAry entry; for example,
            // dropAry [[a, b, 5]] gives 5.
            int AwardCount = int.Parse(getData.GetField("dropAry").list[0].list[2].ToString());
            if (_BonusUI)
            {
                _BonusUI.gameObject.SetActive(true);
                _BonusUI.FillInfo(AwardCount);
            }
            else
            {
                // Without a bonus panel, the result screen just closes and the start page is not
                // reactivated.
                gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
