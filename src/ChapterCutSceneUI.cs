/*
 * Builds and plays a chapter-progress cut scene each time the object is enabled. OnEnable creates
 * one map image per chapter, locked or unlocked, from the progress table, sets the bar to the
 * previous chapter's progress, scrolls the content and tweens the male marker onto the female
 * marker. When that tween ends, OnCompleteT1 starts timed coroutines for particles, the new
 * progress value, sound and the heart background, then moves the female marker on. OnCompleteT2
 * hides the object after a short pause. NextPB, _FlyEffect and the shared AudioSource AS carry
 * state between these steps, and each new clip replaces the one playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChapterCutSceneUI : MonoBehaviour {
    public GameObject ContentRoot;
    public Image MaleImg;
    public Image FemaleImg;
    public Image ProgressImg;
    public Text ProgressTxt;
    public GameObject ParticleRoot;
    public Camera _Cam;
    public Canvas canvas;
    public AudioSource AS;
    
    /// <summary>
    /// Created on the first particle run and reused on later runs.
    /// </summary>
    private FlyEffect _FlyEffect;
    /// <summary>
    /// Progress text of the current chapter's table entry, set in OnEnable and read by
    /// DelayPlayProgressV about two seconds after the first tween ends.
    /// </summary>
    private string NextPB;

    public RectTransform ContentRect;
    public Image HeartImg;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (_FlyEffect != null) {
        }
    }

    void OnEnable() {
        int currChapter = Int32.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());
        int maxChapter = Singleton<Global>.Instance.MaxChapter;

        JSONObject ProgressDataTable = Singleton<ConfigTable>.Instance.ProgressDataTable;

        //清除所有粒子
        for (int i = 0; i < ParticleRoot.transform.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so childCount does not shrink
            // during this loop and every old particle is visited.
            Destroy(ParticleRoot.transform.GetChild(i).gameObject);
        }

        ContentRect.anchoredPosition = new Vector3(0,0,0);//重置

        //计算每个章节的显示位置
        for (int i = 0; i < maxChapter; i++)
        {
            // The list is read by position here, while other lookups use chapter-number keys, so
            // the list needs at least maxChapter entries.
            JSONObject data = ProgressDataTable.list[i];
            string path;

            // Indices below currChapter count as unlocked, so with currChapter 3, Chapter0 to
            // Chapter2 unlock and Chapter3 onward stay locked.
            if (currChapter > i)
            {
                //已解锁
                path = data.GetField("chapter_img") + "_unlock";
            }
            else
            {
                //未解锁
                path = data.GetField("chapter_img") + "_lock";
            }

            GameObject prefab = Resources.Load("Prefabs/ui/CutSceneChapter", typeof(GameObject)) as GameObject;
            GameObject itemGo = Instantiate(prefab, ContentRoot.transform);
            // The "Chapter" + index name is what the later Find calls rely on to locate markers.
            itemGo.name = "Chapter" + i;

            Image img = itemGo.GetComponent<Image>();
            img.sprite = Singleton<Global>.Instance.LoadTexRes("ui/map/" + path);

            // The config gives a top-left corner, and half the sprite size is added to reach its
            // centre, so coordinateX2 100 with width 200 gives x 200; Y is subtracted from the
            // constant, so larger config values sit lower.
            img.transform.localPosition = new Vector3(float.Parse(data.GetField("coordinateX2").ToString()) + img.sprite.rect.width * 0.5f,     //x
                4157 - float.Parse(data.GetField("coordinateY2").ToString()) - img.sprite.rect.height * 0.5f,       //y
                0);

            RectTransform rt = img.gameObject.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(img.sprite.rect.width, img.sprite.rect.height);
        }

        int prevChapter = currChapter - 1;

        // The bar starts at the previous chapter's value, so with currChapter 1 it reads key "0".
        JSONObject prevProgress = ProgressDataTable.GetField(prevChapter.ToString());
        if (prevProgress)
        {
            ProgressTxt.text = prevProgress.GetField("progress") + "%";
            ProgressImg.fillAmount = float.Parse(prevProgress.GetField("progress").ToString()) / 100;
        }
        else
        {
            ProgressTxt.text = "0%";
            ProgressImg.fillAmount = 0;
        }

        // The clamp affects only marker placement and scrolling here, because prevChapter was
        // already taken from the unclamped value.
        if (currChapter == 25)
        {
            currChapter = 24;
        }

        //男主位置
        Transform lockTra = ContentRoot.transform.Find("Chapter" + (currChapter - 1));
        Transform unlockTra = ContentRoot.transform.Find("Chapter" + currChapter);
        if (lockTra)
        {
            MaleImg.transform.position = lockTra.position;
        }

        //女主初始设置的位置
        FemaleImg.transform.position = unlockTra.position;

        //内容层的位置
        float posY = 0;
        // Only later chapters scroll: an item at y 2000 gives posY 1550, and the content moves to
        // y -1550.
        if (currChapter > 2)
        {
            posY = unlockTra.GetComponent<RectTransform>().anchoredPosition.y - 500 + 50;       // 原点是canvas的原点 往下是-  + 50是修正偏移
        }
        Debug.Log("Conten y:" + (ContentRect.localPosition.y - posY));
        ContentRect.anchoredPosition = new Vector2(ContentRect.anchoredPosition.x,-posY);     // 原点是canvas的原点 往下是-

        // prevChapter + 1 is the unclamped chapter, so 25 looks up key "25" even though the
        // markers use 24.
        JSONObject currProgress = ProgressDataTable.GetField((prevChapter + 1).ToString());
        if (currProgress)
        {
            NextPB = currProgress.GetField("progress").ToString();      //女主下最后的进度
        }

        AS.clip = Resources.Load("sound/effect/walk", typeof(AudioClip)) as AudioClip;
        AS.Play();
        // After 1.1 seconds this tween calls OnCompleteT1, which drives the rest of the scene.
        MaleImg.transform.DOMove(FemaleImg.transform.position, 1.1f).onComplete = OnCompleteT1;
    }

    void OnCompleteT1()
    {
        StartCoroutine(DelayParticle());
        StartCoroutine(DelayPlayProgressV());
        StartCoroutine(DelayPlayWalkSound());

        // Re-read rather than shared, so this is the unclamped value again.
        int currChapter = Int32.Parse(Singleton<Global>.Instance.PlayerData.GetField("propose").GetField("chapter").ToString());

        if (currChapter == 25)
        {
            StartCoroutine(DelayChangeHeartBG());
        }

        // If there is no next item and the chapter is neither 24 nor 25, no tween starts and
        // OnCompleteT2 is not reached from here.
        Transform nextTra = ContentRoot.transform.Find("Chapter" + (currChapter + 1));
        if (nextTra != null)
        {
            // The 3.3 second delay lines up with DelayPlayWalkSound.
            FemaleImg.transform.DOMove(nextTra.position, 1.1f).SetDelay(3.3f).onComplete = OnCompleteT2;
        }
        else
        {
            if (currChapter == 24 || currChapter == 25)
            {
                nextTra = ContentRoot.transform.Find("Chapter" + 24);
                if (nextTra != null)
                {
                    FemaleImg.transform.DOMove(nextTra.position, 1.1f).SetDelay(3.3f).onComplete = OnCompleteT2;
                }
                
            }
        }
    }

    IEnumerator DelayChangeHeartBG()
    {
        yield return new WaitForSeconds(2.3f);

        HeartImg.sprite = Singleton<Global>.Instance.LoadTexRes("ui/new/new_bg_9");
    }

    IEnumerator DelayParticle()
    {
        yield return new WaitForSeconds(0.3f);

       
        AudioClip ac = Resources.Load("sound/effect/action_rich_right", typeof(AudioClip)) as AudioClip;
        AS.clip = ac;
        AS.Play();

        Vector2 pos;
        // Both endpoints are turned into canvas-local points so the effect under ParticleRoot
        // flies from the female marker to the progress text.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, FemaleImg.transform.position, canvas.GetComponent<Camera>(), out pos))
        {
            Debug.Log(pos);
        }

        Vector3 startPoint = new Vector3(pos.x, pos.y, 0);

        Vector2 pos1;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, ProgressTxt.gameObject.transform.position, canvas.GetComponent<Camera>(), out pos1))
        {
            Debug.Log(pos1);
        }

        Vector3 targetPoint = new Vector3(pos1.x, pos1.y, 0);

        if (_FlyEffect == null)
        {
            _FlyEffect = new FlyEffect();
        }

        _FlyEffect.Start(ParticleRoot.transform, startPoint, targetPoint, 5, AS);
    }

    IEnumerator DelayPlayProgressV()
    {
        yield return new WaitForSeconds(2f);

        ProgressTxt.text = NextPB + "%";
        // The percentage text becomes a 0 to 1 fill, so "40" gives 0.4.
        ProgressImg.fillAmount = float.Parse(NextPB) / 100;
    }

    IEnumerator DelayPlayWalkSound()
    {
        yield return new WaitForSeconds(3.3f);

        AudioClip ac = Resources.Load("sound/effect/walk", typeof(AudioClip)) as AudioClip;
        AS.clip = ac;
        AS.Play();
    }

    void OnCompleteT2()
    {
        StartCoroutine(DelayHide());
    }

    IEnumerator DelayHide()
    {
        yield return new WaitForSeconds(0.3f);

        // Deactivating lets the next enable run OnEnable and replay the whole sequence.
        gameObject.SetActive(false);

    }

    IEnumerator CutSceneAnim()
    {
        yield return new WaitForSeconds(5f);
        gameObject.SetActive(false);
    }
}
