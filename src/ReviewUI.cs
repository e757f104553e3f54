/*
 * Shows a paged review of the current chapter. OnEnable collects the ReviewDataTable entries whose
 * chapter matches Global.ChapterIndex, and RefreshUI draws the entry at CurIndex with its question
 * and up to two answers, marking each answer already watched. The left and right buttons move
 * CurIndex and hide themselves at the ends, which keeps the index inside the list as long as only
 * visible buttons are pressed. The question and choice buttons resolve the stored plot ids through
 * PlotDataTable, set Global.PlotID and IsReviewVideo, and have ChapterMain play the plot. Choice
 * buttons also send a plot-over message whose reply updates PlayerData and redraws the page.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReviewUI : MonoBehaviour
{
    public Button CloseBtn;
    public Button ChapterBtn;
    public Button ChoiceABtn;
    public Button ChoiceBBtn;
    public Button LeftBtn;
    public Button RightBtn;

    public Image QuestionTitle;
    public Image TitleImg;
    public GameObject A1;
    public GameObject A2;


    public Image ChapterTitleImg;
    public Image ChapterDescImg;

    public Image ChoiceAImg;
    public Image A1DescImg;

    public Image ChoiceBImg;
    public Image A2DescImg;


    public Text ChapterIndx;

    public GameObject WatchedA;
    public GameObject WatchedB;

    public ChapterMain _ChapterMain;

    /// <summary>
    /// Rebuilt on every enable, so it only holds entries of the chapter that was current when the
    /// panel opened.
    /// </summary>
    List<JSONObject> reviewEntries;
    int CurIndex = 0;
    /// <summary>
    /// Null when there is no entry to draw, which OnChapterBtn tests before using it.
    /// </summary>
    JSONObject question_plot;
    /// <summary>
    /// List of answer plot ids from the drawn entry; index 0 belongs to choice A and index 1 to
    /// choice B.
    /// </summary>
    JSONObject answer_plot;

    // Use this for initialization
    void Start ()
    {
        // Listeners are added in Start, which runs once, so reopening the panel does not stack
        // duplicate handlers.
        CloseBtn.onClick.AddListener(OnCloseBtn);
        ChapterBtn.onClick.AddListener(OnChapterBtn);
        ChoiceABtn.onClick.AddListener(OnChoiceABtn);
        ChoiceBBtn.onClick.AddListener(OnChoiceBBtn);
        LeftBtn.onClick.AddListener(OnLeftBtn);
        RightBtn.onClick.AddListener(OnRightBtn);
    }

    // Update is called once per frame
    void Update ()
    {

    }

    void OnEnable()
    {
        CurIndex = 0;
        LeftBtn.gameObject.SetActive(false);
        RightBtn.gameObject.SetActive(true);
        reviewEntries = new List<JSONObject>();
        for(int i = 0; i < Singleton<ConfigTable>.Instance.ReviewDataTable.Count; ++i)
        {
            // Compares both values as text, so the entry's chapter field must print exactly as
            // ChapterIndex does, e.g. both as 3.
            if (Singleton<ConfigTable>.Instance.ReviewDataTable.list[i].GetField("chapter").ToString() == Singleton<Global>.Instance.ChapterIndex.ToString())
            {
                reviewEntries.Add(Singleton<ConfigTable>.Instance.ReviewDataTable.list[i]);
            }
        }
        // Overrides the earlier show: with zero or one entry there is no next page, so the right
        // button is hidden.
        RightBtn.gameObject.SetActive(reviewEntries.Count > 1);
        RefreshUI();
    }

    /// <summary>
    /// Redraws the entry at CurIndex and stores its plot ids for the replay buttons. With an empty
    /// list it hides both answers, clears question_plot and returns early.
    /// </summary>
    void RefreshUI()
    {
        if (CurIndex >= reviewEntries.Count)
        {
            question_plot = null;
            A1.SetActive(false);
            A2.SetActive(false);
            return;
        }
        JSONObject reviewEntry = reviewEntries[CurIndex];
        if(null == reviewEntry){ return; }
        
        // The label is 1-based: CurIndex 0 with three entries shows 1/3.
        ChapterIndx.text = (CurIndex + 1) + "/" + reviewEntries.Count;

        JSONObject question_name = reviewEntry.GetField("question_name");
        JSONObject answer_name = reviewEntry.GetField("answer_name");
        JSONObject question_image = reviewEntry.GetField("question_image");
        JSONObject answer_image = reviewEntry.GetField("answer_image");
        JSONObject question_title = reviewEntry.GetField("question_title");
        question_plot = reviewEntry.GetField("question_plot");
        answer_plot = reviewEntry.GetField("answer_plot");

        QuestionTitle.sprite = Singleton<Global>.Instance.LoadTexRes("ui/ending/"+ question_title.ToString());
        // Sizes the title to the sprite's pixel rectangle, so titles of different widths show at
        // their own size instead of a fixed box.
        QuestionTitle.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(QuestionTitle.sprite.rect.width,QuestionTitle.sprite.rect.height);
        ChapterTitleImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/ending_img/"+question_image.ToString());



        // The heading comes from ChapterDataTable by ChapterIndex, not from the entry, so it is
        // the same on every page.
        JSONObject chapterName = Singleton<ConfigTable>.Instance.ChapterDataTable.GetField(Singleton<Global>.Instance.ChapterIndex.ToString()).GetField("name");
        TitleImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/list_label_img/" + chapterName.ToString());

        ChapterDescImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/playing_img/" + question_name.ToString());

        // Both marks are cleared first so a mark from the previous page does not carry over; the
        // checks below turn them back on.
        WatchedA.SetActive(false);
        WatchedB.SetActive(false);

        // The answer count picks the layout: one shows only A1, two show A1 and A2. A count above
        // two matches neither branch and leaves A1 and A2 as the previous page set them.
        if (null != answer_name && answer_name.Count > 0)
        {
            if (answer_name.Count == 1)
            {
                A1.SetActive(true);
                A2.SetActive(false);
                ChoiceAImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/ending_img/" + answer_image.list[0].ToString());
                A1DescImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/playing_img/" + answer_name.list[0].ToString());

                // An answer counts as watched when PlayerData.plotChoice has a record keyed by
                // that answer's plot id whose over field is above 0. An over of 1 shows the mark;
                // an over of 0, or any missing level, leaves it hidden.
                JSONObject plotChoice = Singleton<Global>.Instance.PlayerData.GetField("plotChoice");
                if (null != plotChoice)
                {
                    JSONObject answerRecord = plotChoice.GetField(answer_plot.list[0].ToString());
                    if (null != answerRecord)
                    {
                        JSONObject over = answerRecord.GetField("over");
                        if (null != over)
                        {
                            // int.Parse throws if over does not print as an integer.
                            int val = int.Parse(over.ToString());
                            if (val > 0)
                            {
                                WatchedA.SetActive(true);
                            }
                        }
                    }
                }
            }
            else if (answer_name.Count == 2)
            {
                A1.SetActive(true);
                A2.SetActive(true);
                ChoiceAImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/ending_img/" + answer_image.list[0].ToString());
                ChoiceBImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/ending_img/" + answer_image.list[1].ToString());
                A1DescImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/playing_img/"+ answer_name.list[0].ToString());
                A2DescImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/playing_img/" + answer_name.list[1].ToString());

                JSONObject plotChoice = Singleton<Global>.Instance.PlayerData.GetField("plotChoice");
                if (null != plotChoice)
                {
                    JSONObject answerRecordA = plotChoice.GetField(answer_plot.list[0].ToString());
                    if (null != answerRecordA)
                    {
                        JSONObject overA = answerRecordA.GetField("over");
                        if (null != overA)
                        {
                            int valA = int.Parse(overA.ToString());
                            if (valA > 0)
                            {
                                WatchedA.SetActive(true);
                            }
                        }
                    }

                    // Choice B is checked on its own, so A and B can be marked in any combination.
                    JSONObject answerRecordB = plotChoice.GetField(answer_plot.list[1].ToString());
                    if (null != answerRecordB)
                    {
                        JSONObject overB = answerRecordB.GetField("over");
                        if (null != overB)
                        {
                            int valB = int.Parse(overB.ToString());
                            if (valB > 0)
                            {
                                WatchedB.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            A1.SetActive(false);
            A2.SetActive(false);
        }
    }

    void OnCloseBtn()
    {
        gameObject.SetActive(false);
    }

    void OnChapterBtn()
    {
        if (null == question_plot) { return; }
        // The plot is looked up by the question plot id's text, and the value stored in PlotID is
        // the plot row's own id field.
        JSONObject jsonplot = Singleton<ConfigTable>.Instance.PlotDataTable.GetField(question_plot.ToString());
        if (null != jsonplot && _ChapterMain)
        {
            Singleton<Global>.Instance.PlotID = int.Parse(jsonplot.GetField("id").ToString());
            Singleton<Global>.Instance.IsReviewVideo = true;
            _ChapterMain.WatchVideoByPlot(Singleton<Global>.Instance.PlotID);
        }
    }

    void OnChoiceABtn()
    {
        // Plays the first answer plot; the B button does the same with index 1.
        JSONObject jsonplot = Singleton<ConfigTable>.Instance.PlotDataTable.GetField(answer_plot.list[0].ToString());
        if (null != jsonplot && _ChapterMain)
        {
            Singleton<Global>.Instance.PlotID = int.Parse(jsonplot.GetField("id").ToString());
            Singleton<Global>.Instance.IsReviewVideo = true;
            _ChapterMain.WatchVideoByPlot(Singleton<Global>.Instance.PlotID);
            // A plot id of 0 or below sends no message, so OnPlotOverAck is not called.
            if (Singleton<Global>.Instance.PlotID > 0)
            {
                StartCoroutine(Singleton<MsgHandle>.Instance.SendPlotOverMsg(Singleton<Global>.Instance.PlotID, OnPlotOverAck));
            }
        }
    }

    void OnChoiceBBtn()
    {
        JSONObject jsonplot = Singleton<ConfigTable>.Instance.PlotDataTable.GetField(answer_plot.list[1].ToString());
        if (null != jsonplot && _ChapterMain)
        {
            Singleton<Global>.Instance.PlotID = int.Parse(jsonplot.GetField("id").ToString());
            Singleton<Global>.Instance.IsReviewVideo = true;
            _ChapterMain.WatchVideoByPlot(Singleton<Global>.Instance.PlotID);
            if (Singleton<Global>.Instance.PlotID > 0)
            {
                StartCoroutine(Singleton<MsgHandle>.Instance.SendPlotOverMsg(Singleton<Global>.Instance.PlotID, OnPlotOverAck));
            }
        }
    }

    public void OnPlotOverAck(WWW msgData)
    {
        Debug.Log("OnPlotOverAck:" + msgData.text);
        JSONObject json = new JSONObject(msgData.text);
        // A reply with an error field changes nothing and does not redraw.
        if (null != json.GetField("error")) { return; }

        // propose is always copied, while flagObj and plotChoice are replaced only when the reply
        // has them.
        Singleton<Global>.Instance.PlayerData.SetField("propose", json.GetField("propose"));
        if (null != json.GetField("flagObj"))
        {
            Singleton<Global>.Instance.PlayerData.SetField("flagObj", json.GetField("flagObj"));
        }
        if (null != json.GetField("plotChoice"))
        {
            Singleton<Global>.Instance.PlayerData.SetField("plotChoice", json.GetField("plotChoice"));
        }
        // Redraws so an updated plotChoice can turn on the watched marks for the current page.
        RefreshUI();
    }


    void OnLeftBtn()
    {
        CurIndex--;
        RightBtn.gameObject.SetActive(true);
        // Example: stepping from 1 to 0 hides the left button. The right one is always shown after
        // a step left, because an entry now lies to the right.
        LeftBtn.gameObject.SetActive(CurIndex != 0);
        RefreshUI();
    }

    void OnRightBtn()
    {
        CurIndex++;
        LeftBtn.gameObject.SetActive(true);
        // Example: with three entries, stepping from 1 to 2 hides the right button.
        RightBtn.gameObject.SetActive(CurIndex != (reviewEntries.Count-1));
        RefreshUI();
    }
}
