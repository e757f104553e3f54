/*
 * Wraps each server command in a coroutine that callers must run with StartCoroutine. Each method
 * builds a request from the base Url, the Global token, a cmd name and app=1, adding a WWWForm
 * body for commands that take arguments. It then yields until the WWW finishes, logs any error,
 * and otherwise hands the finished WWW to the callback. On failure the callback is never called,
 * so a caller waiting on it gets no further signal. SendPlotChooseMsg and SendReportAnswerMsg take
 * no callback and only log errors.
 */
using UnityEngine;

//消息处理类
public class MsgHandle : Singleton<MsgHandle> {
    /// <summary>
    /// Receives the finished request; callers read its text and parse the JSON themselves.
    /// </summary>
    public delegate void onComplete(WWW msgData);

    /// <summary>
    /// Every command appends its query parameters straight after this base, so the token must be
    /// set in Global before any method here runs.
    /// </summary>
    private string  Url = "https://game-preview.example//game?";

    //登录
    public System.Collections.IEnumerator SendLoginMsg(onComplete callback)
    {
        // A WWW built without a form is sent as a GET request.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=enter&app=1");
        Debug.Log("Send Login");
        // Yielding a WWW suspends the coroutine until the download completes or fails.
        yield return getData;
        // A non-null error covers network and HTTP failures; the callback is skipped in that case.
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    public System.Collections.IEnumerator SendWatchMsg(onComplete callback)
    {
        // This sends the same enter command and query as SendLoginMsg, differing only in not
        // logging before the request.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=enter&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }
    //解锁大章节
    public System.Collections.IEnumerator SendUnlockChapterMsg(onComplete callback)
    {
        Debug.Log("SendUnlockChapterMsg");
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=unlockChapter&app=1");
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            if (callback != null)
            {
                callback(getData);
            }
        }
    }

    //重温剧情
    public System.Collections.IEnumerator SendWatchAgainMsg(int SelectChapter, onComplete callback)
    {
        WWWForm form = new WWWForm();
        // The chapter id is sent as the string field id.
        form.AddField("id", SelectChapter.ToString());

        // Passing a form makes Unity send this request as a POST with the form as its body.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=watchAgain&app=1", form);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            if (callback != null)
            {
                callback(getData);
            }
        }
    }

    //保持心跳
    public System.Collections.IEnumerator SendKeepLiveMsg(onComplete callback)
    {
        // This sends one heartbeat per call; the caller decides how often to start it.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=keepLive&app=1");

        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //剧情选择
    public System.Collections.IEnumerator SendPlotChooseMsg(int PlotId, int ChoiceIdx)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", PlotId.ToString());
        // The choice index uses the integer overload of AddField, while the plot id is sent as a
        // string.
        form.AddField("idx", ChoiceIdx);

        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=plotChoose&app=1", form);
        // There is no callback, so callers cannot learn whether the choice was stored beyond the
        // logged error.
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        }
    }

    //获取答案
    public System.Collections.IEnumerator SendGetAnswerMsg(onComplete callback)
    {
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=getAnswer&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //通关
    public System.Collections.IEnumerator SendPassChapterMsg(onComplete callback)
    {
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=passChapter&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //上报最高答题数
    public System.Collections.IEnumerator SendReportAnswerMsg(int AnswerCount)
    {
        WWWForm form = new WWWForm();
        // The answer count is sent as the field num, the same field name that SendAnswerPriceMsg
        // uses.
        form.AddField("num", AnswerCount.ToString());

        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=reportAnswer&app=1", form);
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        }
    }

    //付费获取答案
    public System.Collections.IEnumerator SendAnswerPriceMsg(int AnswerCount, onComplete callback)
    {
        WWWForm form = new WWWForm();
        // The same num value as the report goes to a different command; LoveResultUI starts both
        // for one score, and its ack updates PlayerData.
        form.AddField("num", AnswerCount.ToString());

        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=answerPrice&app=1", form);
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //获取解锁价格
    public System.Collections.IEnumerator SendPriceMsg(onComplete callback)
    {
        WWWForm form = new WWWForm();
        // The type field is fixed at 2 for every price request made here.
        form.AddField("type", "2");

        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=price&app=1", form);
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //剧情看完
    public System.Collections.IEnumerator SendPlotOverMsg(int PlotID, onComplete callback)
    {
        WWWForm form = new WWWForm();
        // The finished plot's id is sent as the string field id.
        form.AddField("id", PlotID.ToString());

        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=plotOver&app=1", form);

        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }
    
    //增加心心数
    public System.Collections.IEnumerator SendAddPointMsg(onComplete callback)
    {
        // This takes no arguments; the server response is passed on unchanged to the callback.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=addPoint&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }
    
    //增加视频点赞心数
    public System.Collections.IEnumerator SendAddPointNewMsg(onComplete callback)
    {
        // This works like SendAddPointMsg but sends the addPointNew command.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=addPointNew&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }

    //获取视频分享次数
    public System.Collections.IEnumerator SendGetShareVideoMsg(onComplete callback)
    {
        // This fetches the share count as a GET request with no form body.
        WWW getData = new WWW(Url + "token=" + Singleton<Global>.Instance.token + "&cmd=getShareVideo&app=1");
        yield return getData;
        if (getData.error != null) {
            Debug.Log(getData.error);
        } else {
            if (callback != null) {
                callback(getData);
            }
        }
    }
}
