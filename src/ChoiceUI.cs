/*
 * Shows the end-of-plot choice panel and routes the player's choice to ChapterMain. OnEnable hides
 * every button, then reads the current plot's "showui" value from the plot table to pick which one
 * to show. At chapter or branch ends it may also report progress and show a full-screen ad. Each
 * button handler plays the click sound, closes the panel and moves PlotID or the scene on. Buttons
 * are wired once in Start, while the choice of button is redone on every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceUI : MonoBehaviour {

    public Button ReturnBtn;
    public Button NextBtn;
    public Button ContinueBtn;
    public GameObject QuestionUI;

    public ChapterMain _ChapterMain;
    public GameObject CutSceneUI;
    public AudioSource ClickSnd;

	public AdMgr adMgr; 

    // Use this for initialization
    void Start () {
        ReturnBtn.onClick.AddListener(OnReturnBtn);
        NextBtn.onClick.AddListener(OnNextBtn);
        ContinueBtn.onClick.AddListener(OnContinueBtn);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
    {
        // Values other than 2, 3, 5 and 6 leave all three buttons hidden.
        ReturnBtn.gameObject.SetActive(false);
        NextBtn.gameObject.SetActive(false);
        ContinueBtn.gameObject.SetActive(false);
        int ShowUI = int.Parse(Singleton<ConfigTable>.Instance.PlotDataTable.GetField(Singleton<Global>.Instance.PlotID.ToString()).GetField("showui").ToString());
        if (ShowUI == 2)
        {
            ContinueBtn.gameObject.SetActive(true);
        }
        else if (ShowUI == 3)
        {
            ContinueBtn.gameObject.SetActive(true);
        }
        else if (ShowUI == 6)
        {
            int ChapterIndex = Singleton<Global>.Instance.ChapterIndex;
            // Chapter numbers of 9900 and above are treated as chapter 1, so they are also never
            // eligible for the ad below.
            if (ChapterIndex >= 9900)
            {
                ChapterIndex = 1;
            }
            // The chapter pass is only sent when this chapter equals the player's
            // "propose.chapter", so replaying an earlier chapter reports nothing; its reply goes
            // to ChapterMain, so without one nothing is sent.
            if (ChapterIndex == int.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString()) && _ChapterMain)
            {
                StartCoroutine(Singleton<MsgHandle>.Instance.SendPassChapterMsg(_ChapterMain.PassChapterAck));
            }

            NextBtn.gameObject.SetActive(true);

			Debug.Log("ShowUI:" + ShowUI + ", ChapterIndex: " + ChapterIndex);
			if(ChapterIndex > 1 && ChapterIndex < 9900)
			{
				// A value above 0.7 gives about a 30% chance of an ad, and only for chapters 2
				// through 9899.
				float rnd = Random.Range(0f, 1f);
				if(rnd > 0.7f)
				{
					adMgr.ShowFullScreenVideoAd();
				}
			}
        }
        else if (ShowUI == 5)
		{
            ReturnBtn.gameObject.SetActive(true);

			int ChapterIndex = Singleton<Global>.Instance.ChapterIndex;
			Debug.Log("ShowUI:" + ShowUI + ", ChapterIndex: " + ChapterIndex);
			if(ChapterIndex > 1 && ChapterIndex < 9900)
			{
				float rnd = Random.Range(0f, 1f);
				if(rnd > 0.7f)
				{
					adMgr.ShowFullScreenVideoAd();
				}
			}
		}
    }

    void OnReturnBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
        // Going back restores the plot saved in LastPlotID and replays it; without ChapterMain the
        // question panel is shown instead.
        Singleton<Global>.Instance.PlotID = Singleton<Global>.Instance.LastPlotID;
        if (_ChapterMain)
        {
            _ChapterMain.ShortMovieByPlot(Singleton<Global>.Instance.PlotID);
        }
        else
        {
            QuestionUI.SetActive(true);
        }
    }

    void OnContinueBtn()
    {
        ClickSnd.Play();
        gameObject.SetActive(false);
        if (_ChapterMain)
        {
            // The plot's "jumpid" names the next plot; its number is truncated to int, and a plot
            // without one just closes the panel.
            JSONObject jumpid = Singleton<ConfigTable>.Instance.PlotDataTable.GetField(Singleton<Global>.Instance.PlotID.ToString()).GetField("jumpid");
            if (jumpid)
            {
                Singleton<Global>.Instance.PlotID = (int)jumpid.n;
                _ChapterMain.WatchVideoByPlot(Singleton<Global>.Instance.PlotID);
            }
        }
    }

    void OnNextBtn()
    {
        ClickSnd.Play();
        int plot = Singleton<Global>.Instance.PlotID;
        // IDs of 9900 and above are reported with the offset removed, e.g. 9905 becomes 5; a
        // result of 0 or less, or a panel without ChapterMain to run the reply, sends nothing.
        if (plot >= 9900)
        {
            plot -= 9900;
        }
        if (plot > 0 && _ChapterMain)
        {
            // The request runs on ChapterMain because this panel is deactivated right after, which
            // would stop a coroutine started on it.
            _ChapterMain.StartCoroutine(
                Singleton<MsgHandle>.Instance.SendPlotOverMsg(
                    plot,
                    _ChapterMain.OnPlotOverAck
                )
            );
        }
        gameObject.SetActive(false);
        if (_ChapterMain)
        {
            _ChapterMain.HideVideo();
        }
        CutSceneUI.SetActive(true);
    }

}
