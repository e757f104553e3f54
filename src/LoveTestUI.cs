/*
 * Runs the love-test start page and switches between its first page, question panel and result
 * panel. On every enable, and whenever LoveResultUI returns, RefreshUI resets to the first page
 * and fills the remaining attempt count and the best-score images from Global.PlayerData and
 * ConfigTable. The start button logs an analytics event and opens the question panel.
 */
using UnityEngine;
using UnityEngine.UI;

//表白题目界面
public class LoveTestUI : MonoBehaviour {
    public GameObject LoveTestFristPage;
    public GameObject LoveTestQuestion;
    public GameObject LoveTestResult;
    public Button BackBtn;
    public Button StartBtn;
    public Text TestCountTxt;
    public GameObject unTestImg;
    public GameObject scoreGrp;
    public Image LoveTestScore;
    public Image LoveTestScoreBG;

    public AudioSource ClickSnd;

    // Use this for initialization
    void Start () {
        BackBtn.onClick.AddListener(OnBackBtn);   //返回按钮
        StartBtn.onClick.AddListener(OnStartBtn); //开始测评
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {

        // Forcing the first page here means that reopening the screen or coming back from a result
        // never lands mid-question or on an old result.
        LoveTestFristPage.SetActive(true);
        LoveTestQuestion.SetActive(false);
        LoveTestResult.SetActive(false);

        //测试次数
        int TestCount = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("answerPrice").ToString());
        // The attempt limit is entry 108 of the base data table.
        int MaxCount = int.Parse(Singleton<ConfigTable>.Instance.BaseDataTable.GetField("108").GetField("value").ToString());
        // Remaining attempts are the limit minus the attempts used, clamped at zero; for example,
        // limit 3 with 1 used shows 2, and limit 3 with 5 used shows 0.
        if (TestCount <= MaxCount)
        {
            TestCountTxt.text = (MaxCount - TestCount).ToString();
        }
        else
        {
            TestCountTxt.text = "0";
        }

        //答题最高奖励
        int MaxAnswer = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("maxAnswer").ToString());
        // -1 marks that no test has been finished yet, so the untested image replaces the score
        // group.
        if (MaxAnswer == -1)
        {
            scoreGrp.SetActive(false);
            unTestImg.SetActive(true);
        }
        else
        {
            scoreGrp.SetActive(true);
            unTestImg.SetActive(false);
            JSONObject scoreItem = Singleton<ConfigTable>.Instance.Score2Item(MaxAnswer);
            LoveTestScore.sprite = Singleton<Global>.Instance.LoadTexRes("ui/lovetest_img/" + scoreItem.GetField("picture").ToString());
            LoveTestScoreBG.sprite = Singleton<Global>.Instance.LoadTexRes("ui/lovetest_img/" + scoreItem.GetField("title").ToString());
        }
    }
    #region UI事件管理
    void OnBackBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
    }

    void OnStartBtn()
    {
        // The analytics event (level 3) is logged before the panels switch.
        FenvaDex.Union.LGLogManager.OnEventV3(
            "gt_start_play",
            "{ lev:\"3\"}"
        );

        ClickSnd.Play();
        LoveTestFristPage.SetActive(false);
        LoveTestQuestion.SetActive(true);
    }
    #endregion
}
