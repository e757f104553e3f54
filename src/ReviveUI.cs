/*
 * Offers a revive for a few seconds. OnEnable resets the count to 5 and starts Timer, which counts
 * down once per second. On reaching 0 it acts as if Close was pressed: this panel and LoveQuestion
 * are hidden and LoveTestResult is shown. Confirm stops the countdown and hands off to
 * AdMgr.ShowReviveAdVideo.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ReviveUI : MonoBehaviour
{
    public Button CloseBtn;
    public Button ConfirmBtn;

    public Text TimeLeft;

    public GameObject LoveQuestion;
    public GameObject LoveTestResult;

    public AdMgr adMgr;

    int CurrentCount = 0;
    int CountTime = 10;

    // Use this for initialization
    void Start()
    {
        CloseBtn.onClick.AddListener(OnCloseBtn);
        ConfirmBtn.onClick.AddListener(OnConfirmBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        CurrentCount = 0;
        CountTime = 5;
        TimeLeft.text = CountTime.ToString();
        StartCoroutine(Timer());
    }

    void OnCloseBtn()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
        LoveQuestion.SetActive(false);
        LoveTestResult.SetActive(true);
    }

    void OnConfirmBtn()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
        adMgr.ShowReviveAdVideo();
    }

    IEnumerator Timer()
    {
        while(true)
        {
            // Example: from 5 the label reads 4, 3, 2, 1, 0, and the panel closes after five
            // seconds.
            yield return new WaitForSeconds(1.0f);
            CountTime--;
            TimeLeft.text = CountTime.ToString();
            if(CountTime <= 0)
            {
                OnCloseBtn();
            }
        }
    }
}
