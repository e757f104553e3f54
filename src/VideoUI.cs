/*
 * Manages the skip button and end image around a plot video. SetSkipEnable shows the skip button,
 * hides the end image and downloads the current plot's questionbg picture into it; HideSkip hides
 * the button and shows that image. Skipping is immediate once the FreeSkip PlayerPrefs flag is 1.
 * Otherwise the video pauses and the unlock window opens, after which OnAdVideoCloseUnlockSkip
 * sets the flag and skips, or OnUnlockSkipFailed resumes playback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class VideoUI : MonoBehaviour
{
    public Button SkipBtn;
    public UnityEngine.Video.VideoPlayer vp;
    public GameObject UnlockWnd;
    public UnlockUI _UnlockUI;
    public ChapterMain _ChapterMain;

    public AdMgr adMgr;
    public Image EndImg;

    // Use this for initialization
    void Start ()
    {
        SkipBtn.onClick.AddListener(OnSkipBtn);
    }

    void OnEnable()
    {
    }

    public void SetSkipEnable()
    {
        if (SkipBtn)
        {
            SkipBtn.gameObject.SetActive(true);
        }
        if (EndImg)
        {
            EndImg.gameObject.SetActive(false);
            // The plot row is found by Global.PlotID as text, and its questionbg value becomes the
            // file name, appended with a .jpg suffix to a fixed base address.
            JSONObject texjson = Singleton<ConfigTable>.Instance.PlotDataTable.GetField(Singleton<Global>.Instance.PlotID.ToString()).GetField("questionbg");
            StartCoroutine(DownLoadTexture("https://cdn.games.example/propose/douyin/resource/assets/game/ui/texture/screen/"+ texjson.ToString() + ".jpg"));
        }
    }

    IEnumerator DownLoadTexture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error or an empty texture, EndImg keeps its previous sprite.
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            if (tex)
            {
                // The sprite covers the whole texture with a centred pivot.
                EndImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        }
    }


    /// <summary>
    /// Skips at once after the FreeSkip flag is set. Otherwise it pauses first so the video does
    /// not run behind the unlock window and its ad; OnUnlockSkipFailed resumes it.
    /// </summary>
    void OnSkipBtn()
    {
        if (PlayerPrefs.GetInt(Singleton<Global>.Instance.FreeSkip, 0) == 1)
        {
            if (_ChapterMain) { _ChapterMain.SkipEnd(); }
            return;
        }
        if (vp) { vp.Pause(); }
        if (_UnlockUI) { _UnlockUI.FillInfo(VideoType.UnlockSkip); }
        if (UnlockWnd) { UnlockWnd.SetActive(true); }
    }

    public void OnAdVideoCloseUnlockSkip()
    {
        if(UnlockWnd) { UnlockWnd.SetActive(false); }
        // Stored in PlayerPrefs, so the free skip persists across sessions and later presses of
        // the skip button go straight to SkipEnd.
        PlayerPrefs.SetInt(Singleton<Global>.Instance.FreeSkip, 1);
        if(_ChapterMain) { _ChapterMain.SkipEnd(); }
    }

    public void OnUnlockSkipFailed()
    {
        if(vp) { vp.Play(); }
        if (UnlockWnd) { UnlockWnd.SetActive(false); }
    }

    public void HideSkip()
    {
        if (SkipBtn)
        {
            SkipBtn.gameObject.SetActive(false);
        }

        if (EndImg)
        {
            EndImg.gameObject.SetActive(true);
        }
    }
}
