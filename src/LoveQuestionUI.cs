/*
 * Runs a timed two-choice quiz. Each time the object is enabled, it shuffles every question-table
 * entry into a queue and shows the entries one at a time. For each question the true answer goes
 * on button 1 or 2 at random, and a staged DOTween intro plays. The intro's last tween starts a
 * ten-second countdown coroutine. A click or a timeout stops all tweens and coroutines: a right
 * answer moves on, while a wrong answer or a timeout stores the count reached in Global and opens
 * the revive panel or the result page. The public ad callbacks then resume the queue or end the
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class LoveQuestionUI : MonoBehaviour
{
    public GameObject LoveTestFristPage;
    public GameObject LoveTestResult;
    public Text Title1Txt;
    public Text Title2Txt;
    public Text DescTxt;
    public Text Answer1Txt;
    public Text Answer2Txt;
    public Text CountTimeTxt;
    public Image GirlImg;
    public Button BackBtn;
    public Button Answer1Btn;
    /// <summary>
    /// Mark shown over button 1 after an answer. AnimAnswer1 hides it again for each new question.
    /// </summary>
    public Image Answer1Img;
    public Button Answer2Btn;
    public Image Answer2Img;
    public GameObject QuestionRoot;
    public GameObject CountdownRoot;
    /// <summary>
    /// When this is null, GotoResult always goes straight to the result page.
    /// </summary>
    public GameObject ReviveRoot;
    /// <summary>
    /// The question voice and the right/wrong effects share this source, so an answer sound cuts
    /// off any voice still playing.
    /// </summary>
    public AudioSource AS;

    /// <summary>
    /// Which button, 1 or 2, holds the true answer. Only NextQuestion sets it, and both answer
    /// paths read it.
    /// </summary>
    private int CurrentId = 1;
    /// <summary>
    /// Questions not yet shown. NextQuestion takes from the front, so Count is what remains for a
    /// revive.
    /// </summary>
    private List<JSONObject> QuestionList = new List<JSONObject>();
    /// <summary>
    /// Questions shown so far, including the current one. This is the value written to Global as
    /// the score.
    /// </summary>
    private int CurrentCount = 0;
    /// <summary>
    /// Seconds left. OnEnable and StartCountdown both reset it to 10.
    /// </summary>
    private int CountTime = 10;
    /// <summary>
    /// The question on screen, kept so the intro's completion callback can find its voice clip.
    /// </summary>
    private JSONObject CurQuestion;

    // Use this for initialization
    void Start ()
    {
        // Listeners are added once here, while OnEnable runs on every activation, so reopening the
        // page doesn't stack handlers.
        BackBtn.onClick.AddListener(OnBackBtn);
        Answer1Btn.onClick.AddListener(OnAnswer1Btn);
        Answer2Btn.onClick.AddListener(OnAnswer2Btn);
    }
	
	// Update is called once per frame
	void Update () {
    }

    void OnEnable()
    {
        // A run abandoned through the back button leaves 0 here rather than an earlier score.
        Global.Instance.LoveQuestionAnswer = 0;
        CurrentCount = 0;
        CountTime = 10;
        // Shows 10 at once. The Timer itself starts only when the countdown intro finishes.
        CountTimeTxt.text = CountTime.ToString();
        // Must come before NextQuestion, which pops from the queue this fills. With an empty
        // table, NextQuestion goes straight to GotoResult.
        RandomList();
        NextQuestion();
    }

    /// <summary>
    /// Ticks once per second, 10, 9, ... 0, and calls GotoResult at 0. The loop has no exit of its
    /// own; StopAllCoroutines ends it, and GotoResult calls that.
    /// </summary>
    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            --CountTime;   
            CountTimeTxt.text = CountTime.ToString();
            if (CountTime <= 0)
            {
                GotoResult();
            }
        }
    }

    void OnBackBtn()
    {
        // Kills every tween, including a countdown intro whose OnComplete would otherwise start
        // the Timer after the page has closed.
        DOTween.Clear();
        StopAllCoroutines();
        // The next activation runs OnEnable again, which reshuffles and restarts from question 1.
        gameObject.SetActive(false);
        LoveTestFristPage.SetActive(true);
    }

    void OnAnswer1Btn()
    {
        // Clearing tweens first matters when the click comes during the intro: otherwise the
        // countdown's OnComplete would later start a Timer that times out a question already
        // answered.
        DOTween.Clear();
        StopAllCoroutines();
        // Disabling both Button components blocks a second answer until NextQuestion re-enables
        // them.
        Answer1Btn.enabled = false;
        Answer2Btn.enabled = false;
        var Btn1Img = Answer1Btn.GetComponent<Image>();
        StartCoroutine(Answer1Anim(Btn1Img));
    }

    IEnumerator Answer1Anim(Image Btn1Img)
    {
        yield return new WaitForSeconds(0.6f);
        float DelayTime = 1.0f;
        // A right answer waits 1 s before the next question. A wrong one keeps the mark up for 2 s
        // before GotoResult.
        if (CurrentId == 1)
        {
            Btn1Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_30");
            Answer1Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_33");
            Answer1Img.gameObject.SetActive(true);
            AudioClip ac = (AudioClip)Resources.Load("sound/effect/right", typeof(AudioClip));
            AS.clip = ac;
            AS.Play();
        }
        else
        {
            Btn1Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_31");
            Answer1Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_32");
            Answer1Img.gameObject.SetActive(true);
            AudioClip ac = (AudioClip)Resources.Load("sound/effect/wrong", typeof(AudioClip));
            AS.clip = ac;
            AS.Play();
            DelayTime = 2.0f;
        }
        // Passes 1 as the clicked button so that AnswerEnd can compare it with CurrentId.
        StartCoroutine(AnswerEnd(DelayTime, 1));
    }

    void OnAnswer2Btn()
    {
        DOTween.Clear();
        StopAllCoroutines();
        Answer1Btn.enabled = false;
        Answer2Btn.enabled = false;
        var Btn2Img = Answer2Btn.GetComponent<Image>();
        StartCoroutine(Answer2Anim(Btn2Img));
    }

    IEnumerator Answer2Anim(Image Btn2Img)
    {
        yield return new WaitForSeconds(0.6f);
        float DelayTime = 1.0f;
        if (CurrentId == 2)
        {
            Btn2Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_30");
            Answer2Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_33");
            Answer2Img.gameObject.SetActive(true);
            AudioClip ac = (AudioClip)Resources.Load("sound/effect/right", typeof(AudioClip));
            AS.clip = ac;
            AS.Play();
        }
        else
        {
            Btn2Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_31");
            Answer2Img.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_32");
            Answer2Img.gameObject.SetActive(true);
            AudioClip ac = (AudioClip)Resources.Load("sound/effect/wrong", typeof(AudioClip));
            AS.clip = ac;
            AS.Play();
            DelayTime = 2.0f;
        }
        StartCoroutine(AnswerEnd(DelayTime, 2));
    }

    /// <summary>
    /// When the clicked index Idx equals CurrentId, the next question loads; otherwise the run
    /// ends. CurrentId can't change during the wait, since only NextQuestion sets it.
    /// </summary>
    IEnumerator AnswerEnd(float fTime, int Idx)
    {
        yield return new WaitForSeconds(fTime);
        if (CurrentId == Idx)
        {
            NextQuestion();
        }
        else
        {
            GotoResult();
        }
    }

    void NextQuestion()
    {
        // An empty queue means every question has been shown. GotoResult then skips the revive
        // panel, because no question remains.
        if (QuestionList.Count == 0)
        {
            GotoResult();
        }
        else
        {
            Answer1Btn.enabled = true;
            Answer2Btn.enabled = true;

            CurQuestion = QuestionList[0];
            // Removing the question here means a revive after a miss moves on to the next question
            // instead of repeating this one.
            QuestionList.RemoveAt(0);
            // Counts this question as reached. The heading uses it as the question number.
            CurrentCount++;
            Title1Txt.text = "第" + CurrentCount.ToString()+"题";
            Title2Txt.text = CurQuestion.GetField("title").ToString();
            DescTxt.text = CurQuestion.GetField("question").ToString();
            GirlImg.sprite = Global.Instance.LoadTexRes("ui/lovetest_img/" + CurQuestion.GetField("girlfriendimg").ToString());

            // Coin flip for the true answer's slot: Rand 0.3 puts it on button 1 with CurrentId 1,
            // and Rand 0.7 puts it on button 2 with CurrentId 2.
            float Rand = Random.Range(0, 1.0f);
            if (Rand < 0.5)
            {
                CurrentId = 1;
                Answer1Txt.text = CurQuestion.GetField("trueanswer").ToString();
                Answer2Txt.text = CurQuestion.GetField("falseanswer").ToString();
            }
            else 
            {
                CurrentId = 2;
                Answer2Txt.text = CurQuestion.GetField("trueanswer").ToString();
                Answer1Txt.text = CurQuestion.GetField("falseanswer").ToString();
            }

            // The intro also resets the answer sprites and marks, and at its end restarts the
            // countdown.
            QuestionAnim();
        }
    }

    void QuestionAnim()
    {
        AnimTitle1();
        AnimTitle2();
        AnimRole();
        AnimQuestion();
        AnimAnswer1();
        AnimAnswer2();
        AnimCountdown();
    }

    void AnimTitle1()
    {
        Title1Txt.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Starts transparent at a fixed position, so every question's heading replays the same
        // fade and rise.
        Title1Txt.color = new Color(0, 0, 0, 0);
        Title1Txt.gameObject.transform.localPosition = new Vector3(0, 84f, 0);
        Title1Txt.gameObject.SetActive(true);

        var tween1 = Title1Txt.DOColor(new Color(0, 0, 0, 1), 0.83f);

        var tween2 = Title1Txt.transform.DOLocalMoveY(584f, 0.26f);
        tween2.SetDelay(0.44f);

        var s = DOTween.Sequence();
        s.Append(tween1);
        s.Append(tween2);
    }

    void AnimTitle2()
    {
        Title2Txt.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Title2Txt.color = new Color(0, 0, 0, 0);
        Title2Txt.gameObject.transform.localPosition = new Vector3(0, 2, 0);
        Title2Txt.gameObject.SetActive(true);

        var tween1 = Title2Txt.DOColor(new Color(0, 0, 0, 1), 0.74f);
        tween1.SetDelay(0.13f);

        var tween2 = Title2Txt.transform.DOLocalMoveY(302f, 0.2f);
        tween2.SetDelay(0.46f);

        var tween3 = Title2Txt.transform.DOLocalMoveY(502f, 0.07f);

        var s = DOTween.Sequence();
        s.Append(tween1);
        s.Append(tween2);
        s.Append(tween3);
    }

    void AnimRole()
    {
        // Position and rotation are reset for each question, so the wobble always starts upright
        // from the same spot.
        GirlImg.gameObject.transform.localPosition = new Vector3(-600f, -628f, 0);
        GirlImg.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);

        // This slide is not appended to the sequence below. It runs by itself after 1.6 s, moving
        // x from -600 to -204 in 0.17 s.
        var tween1 = GirlImg.transform.DOLocalMoveX(-204f, 0.17f);
        tween1.SetDelay(1.6f);

        var tween2 = GirlImg.transform.DOLocalRotate(new Vector3(0, 0, -10f), 0.17f);
        tween2.SetDelay(1.6f);

        // The sequence wobbles the image through -10, 22.84, -2.7 and 2.1 degrees before settling
        // at 0.
        var s = DOTween.Sequence();
        s.Append(tween2);
        s.Append(GirlImg.transform.DOLocalRotate(new Vector3(0, 0, 22.84f), 0.2f));
        s.Append(GirlImg.transform.DOLocalRotate(new Vector3(0, 0, -2.7f), 0.23f));
        s.Append(GirlImg.transform.DOLocalRotate(new Vector3(0, 0, 2.1f), 0.3f));
        s.Append(GirlImg.transform.DOLocalRotate(new Vector3(0, 0, 0f), 0.27f));
    }

    void AnimQuestion()
    {
        QuestionRoot.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        QuestionRoot.transform.localPosition = new Vector3(153f, 0, 0);
        QuestionRoot.GetComponent<Image>().color = new Color(1, 1, 1, 0.0f);

        var s1 = DOTween.Sequence();
        s1.Append(QuestionRoot.transform.DOLocalMoveY(180f, 0.27f).SetDelay(2.23f));
        s1.Append(QuestionRoot.transform.DOLocalMoveY(240f, 0.3f));
        s1.Append(QuestionRoot.transform.DOLocalMoveY(230, 0.37f));

        var s2 = DOTween.Sequence();
        s2.Append(QuestionRoot.transform.DOScaleX(1.4f, 0.27f).SetDelay(2.23f));
        s2.Append(QuestionRoot.transform.DOScaleX(0.95f, 0.30f));
        s2.Append(QuestionRoot.transform.DOScaleX(1.0f, 0.37f));

        var s3 = DOTween.Sequence();
        s3.Append(QuestionRoot.transform.DOScaleY(0.8f, 0.27f).SetDelay(2.23f));
        s3.Append(QuestionRoot.transform.DOScaleY(1.1f, 0.30f));
        s3.Append(QuestionRoot.transform.DOScaleY(1.0f, 0.37f));

        // Fades the bubble in after 2.23 s, alongside the squash-and-stretch in the three
        // sequences above.
        QuestionRoot.GetComponent<Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.27f).SetDelay(2.23f);

        DescTxt.color = new Color(0, 0, 0, 0);
        var tween2 = DescTxt.DOColor(new Color(0, 0, 0, 1), 0.43f);
        tween2.SetDelay(2.77f);
        // The text fades in after 2.77 s over 0.43 s, and only then does the voice play.
        tween2.onComplete = OnAnimQuestionComplete;
    }

    void OnAnimQuestionComplete()
    {
        AudioClip ac = (AudioClip)Resources.Load("sound/lovetest/" + CurQuestion.GetField("voice").ToString(), typeof(AudioClip));
        AS.clip = ac;
        AS.Play();
    }

    void AnimAnswer1()
    {
        Answer1Btn.gameObject.transform.localPosition = new Vector3(-700f, -321f, 0f);
        Answer1Btn.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Slides in after 3.83 s. Button 2 follows at 4.1 s, so the answers arrive in turn.
        Answer1Btn.gameObject.transform.DOLocalMoveX(0.0f, 0.17f).SetDelay(3.83f);

        var s1 = DOTween.Sequence();
        s1.Append(Answer1Btn.gameObject.transform.DOScaleX(1.3f, 0.17f).SetDelay(3.83f));
        s1.Append(Answer1Btn.gameObject.transform.DOScaleX(0.7f, 0.17f));
        s1.Append(Answer1Btn.gameObject.transform.DOScaleX(1.1f, 0.23f));
        s1.Append(Answer1Btn.gameObject.transform.DOScaleX(1.0f, 0.20f));

        var s2 = DOTween.Sequence();
        s2.Append(Answer1Btn.gameObject.transform.DOScaleY(0.7f, 0.17f).SetDelay(3.83f));
        s2.Append(Answer1Btn.gameObject.transform.DOScaleY(1.3f, 0.17f));
        s2.Append(Answer1Btn.gameObject.transform.DOScaleY(0.9f, 0.23f));
        s2.Append(Answer1Btn.gameObject.transform.DOScaleY(1.0f, 0.20f));

        // Restores the neutral sprite and hides the mark left by the previous answer.
        Answer1Btn.GetComponent<Image>().sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_29");
        Answer1Img.gameObject.SetActive(false);
    }

    void AnimAnswer2()
    {
        Answer2Btn.gameObject.transform.localPosition = new Vector3(-700f, -493f, 0f);
        Answer2Btn.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        Answer2Btn.gameObject.transform.DOLocalMoveX(0.0f, 0.17f).SetDelay(4.1f);

        var s1 = DOTween.Sequence();
        s1.Append(Answer2Btn.gameObject.transform.DOScaleX(1.3f, 0.17f).SetDelay(4.1f));
        s1.Append(Answer2Btn.gameObject.transform.DOScaleX(0.7f, 0.17f));
        s1.Append(Answer2Btn.gameObject.transform.DOScaleX(1.1f, 0.23f));
        s1.Append(Answer2Btn.gameObject.transform.DOScaleX(1.0f, 0.20f));

        var s2 = DOTween.Sequence();
        s2.Append(Answer2Btn.gameObject.transform.DOScaleY(0.7f, 0.17f).SetDelay(4.1f));
        s2.Append(Answer2Btn.gameObject.transform.DOScaleY(1.3f, 0.17f));
        s2.Append(Answer2Btn.gameObject.transform.DOScaleY(0.9f, 0.23f));
        s2.Append(Answer2Btn.gameObject.transform.DOScaleY(1.0f, 0.20f));

        Answer2Btn.GetComponent<Image>().sprite = Global.Instance.LoadTexRes("ui/lovetest_img/lovetest_bg_29");
        Answer2Img.gameObject.SetActive(false);
    }

    void AnimCountdown()
    {
        CountdownRoot.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        CountdownRoot.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        var s1 = DOTween.Sequence();
        s1.Append(CountdownRoot.GetComponent<Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 0.6f), 0.2f).SetDelay(4.67f));
        s1.Append(CountdownRoot.GetComponent<Image>().DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.1f));

        var s2 = DOTween.Sequence();
        s2.Append(CountdownRoot.transform.DOScaleX(1.5f, 0.2f).SetDelay(4.67f));
        s2.Append(CountdownRoot.transform.DOScaleX(1.15f, 0.13f));
        s2.Append(CountdownRoot.transform.DOScaleX(0.8f, 0.13f));
        s2.Append(CountdownRoot.transform.DOScaleX(1.0f, 0.34f));

        var s3 = DOTween.Sequence();
        s3.Append(CountdownRoot.transform.DOScaleY(1.5f, 0.2f).SetDelay(4.67f));
        s3.Append(CountdownRoot.transform.DOScaleY(1.15f, 0.13f));
        s3.Append(CountdownRoot.transform.DOScaleY(0.8f, 0.13f));
        // This OnComplete on the final scale step starts the countdown, so the clock doesn't run
        // during an intro that plays through.
        s3.Append(CountdownRoot.transform.DOScaleY(1.0f, 0.34f).OnComplete(StartCountdown));
    }

    void StartCountdown()
    {
        // Runs for every question, so each one gets a full 10 seconds.
        CountTime = 10;
        CountTimeTxt.text = CountTime.ToString();
        StartCoroutine(Timer());
    }

    // 从表里随机打乱题目顺序并入队
    void RandomList()
    {
        JSONObject QuestionTable = Singleton<ConfigTable>.Instance.LoveQuestionDataTable;
        List<JSONObject> Pool = new List<JSONObject>();
        // Questions left from a run that was left early are dropped, so each run is fresh.
        QuestionList.Clear();
        int i;
        for (i = 0; i < QuestionTable.list.Count; i++)
        {
            Pool.Add(QuestionTable.list[i]);
        }

        // An empty table gives iMax 0, so the loop is skipped and the queue stays empty.
        int iMax = Pool.Count;
        // Picks random remaining entries and moves them from Pool into QuestionList until
        // every table entry has been taken once.
        while (QuestionList.Count < iMax)
        {
            // The int overload of Range excludes its upper bound, so Idx stays inside Pool: with 3
            // entries, Idx is 0, 1 or 2.
            int Idx = UnityEngine.Random.Range(0, Pool.Count);
            if (!QuestionList.Contains(Pool[Idx]))
            {
                QuestionList.Add(Pool[Idx]);
                // Shrinking Pool after each pick means every draw comes from entries not yet
                // queued.
                Pool.Remove(Pool[Idx]);
            }
        }
    }

    void GotoResult()
    {
        // Stops the countdown and pending tween callbacks before leaving, including when Timer
        // itself calls this.
        DOTween.Clear();
        StopAllCoroutines();
        // The count includes the question missed or timed out: a miss on question 4 stores 4.
        Global.Instance.LoveQuestionAnswer = CurrentCount;

        // 所有题已经答对，那么直接跳转结果界面
        if (ReviveRoot != null && QuestionList.Count > 0)
        {
            // Revive is offered only while unshown questions remain.
            ReviveRoot.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);    
            LoveTestResult.SetActive(true);
        }

    }

    // 复活后继续
    public void OnAdVideoClose()
    {
        // Undoes the missed question's count, because NextQuestion increments it again. After a
        // miss on question 4, the following question is also shown as question 4.
        CurrentCount--;
        NextQuestion();
    }

    // 复活视频失败也继续
    public void OnAdVideoFailed()
    {
        // Keeps the score GotoResult already stored and closes the page, as in the no-revive case.
        DOTween.Clear();
        StopAllCoroutines();
        gameObject.SetActive(false);
        LoveTestResult.SetActive(true);
    }
}
