/*
 * Plays a chapter's title as a typewriter reveal and then hands over to the chapter video. Each
 * enable clears TitleRoot, loads the title prefab for Global's ChapterIndex and flattens it into
 * CharQueue. ShowChar then drains CharQueue one entry at a time, playing the type sound for each.
 * When no prefab exists, the video starts after a one-second pause instead, and ShowVideo closes
 * this panel and calls ChapterMain.WatchVideo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChapterTitleUI : MonoBehaviour {

    public ChapterMain _ChapterMain;

    public Transform TitleRoot;

    public AudioSource TypeSnd;

    /// <summary>
    /// One reveal step: the object to activate and the seconds to wait after it appears.
    /// </summary>
    struct CharInfo
    {
        public GameObject obj;
        public float fTime;
    }

    List<CharInfo> CharQueue = new List<CharInfo>();

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void OnEnable()
    {
        // Destroys and unparents any title left from an earlier enable so a second title is not
        // stacked under TitleRoot.
        for (int i = 0; i < TitleRoot.childCount; ++i)
        {
            Destroy(TitleRoot.GetChild(i).gameObject);
        }
        TitleRoot.DetachChildren();

        // The prefab name is built from the chapter number, e.g. chapter 3 loads
        // "Prefabs/ui/zz_3".
        GameObject prefab = Resources.Load("Prefabs/ui/zz_" + Singleton<Global>.Instance.ChapterIndex, typeof(GameObject)) as GameObject;
        if (prefab)
        {
            GameObject objPrefab = Instantiate(prefab, TitleRoot);
            // Each top-level child is queued with a 0.7 s pause, followed by its own children,
            // which are hidden first and queued at 0.1 s each. A title of two lines with three
            // characters each takes 0.7 + 0.3 + 0.7 + 0.3 = 2.0 s before the 1 s wait in
            // ShowVideo.
            for (int i = 0; i < objPrefab.transform.childCount; ++i)
            {
                GameObject childItem = objPrefab.transform.GetChild(i).gameObject;
                CharInfo item;
                item.obj = childItem;
                item.fTime = 0.7f;
                CharQueue.Add(item);
                for (int j = 0; j < childItem.transform.childCount; ++j)
                {
                    CharInfo item2;
                    item2.obj = childItem.transform.GetChild(j).gameObject;
                    item2.fTime = 0.1f;
                    childItem.transform.GetChild(j).gameObject.SetActive(false);
                    CharQueue.Add(item2);
                }
            }
            StartCoroutine(ShowChar());
        }
        else
        {
            StartCoroutine(ShowVideo());
        }
    }

    IEnumerator ShowVideo()
    {
        yield return new WaitForSeconds(1.0f);
        // Deactivating stops this object's coroutines, but the rest of this step still runs
        // because no further yield follows.
        gameObject.SetActive(false);
        if (_ChapterMain)
        {
            _ChapterMain.WatchVideo();
        }
    }

    IEnumerator ShowChar()
    {
        while (CharQueue.Count > 0)
        {
            CharInfo item = CharQueue[0];
            item.obj.SetActive(true);
            CharQueue.RemoveAt(0);
            TypeSnd.Play();
            yield return new WaitForSeconds(item.fTime);
        }
        StartCoroutine(ShowVideo());
    }
}
