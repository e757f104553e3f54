/*
 * Requests, caches and shows rewarded and full-screen video ads through the LightGameSDK ad
 * manager, records the screen, shares videos to Douyin, and passes each outcome to the chapter,
 * question, video or love-question UI. A rewarded ad arrives later in LGRewardVideoAdCallback,
 * which stores it in rewardAd. The Show entry points set videoType, raise AdMask, wait two
 * seconds, then either show the cached ad or start a load and poll for it every three seconds.
 * Closing an ad clears rewardAd and requests the next one, and videoType decides which UI is
 * notified. Recording toggles IsRec and the record and stop buttons, and a successful recording is
 * shared straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FenvaDex.Union;
using System;
/// <summary>
/// Expects AdMask, the UI targets, _CommonTipsUI, RecBtn and StopBtn to be assigned in the scene,
/// since the ad and record paths call them directly.
/// </summary>
public class AdMgr:MonoBehaviour
{
    /// <summary>
    /// 激励视频-激励视频
    /// </summary>
    private LGRewardVideoAd rewardAd;

    /// <summary>
    /// Set only by the full-screen load callback and cleared right after a show, so it is non-null
    /// only while a loaded, unshown full-screen ad exists.
    /// </summary>
    private LGFullScreenVideoAd lgFullScreenVideoAd;

    /// <summary>
    /// Set by the Show entry points before an ad is shown. The retry failure branch and OnAdClose
    /// read it later to choose which UI to notify, so it must be set before each show.
    /// </summary>
    public VideoType videoType;

    /// <summary>
    /// Raised when a rewarded show is requested and lowered when the ad is shown or when the
    /// retries run out.
    /// </summary>
    public GameObject AdMask;

    public ChapterMain _ChapterMain;
    public QuestionUI _QuestionUI;
    public VideoUI _VideoUI;
    public LoveQuestionUI _LoveQuestion;
    /// <summary>
    /// 录屏界面
    /// </summary>
    public GameObject RecWnd;
    /// <summary>
    /// 开始录屏界面
    /// </summary>
    public GameObject RecStartWnd;

    /// <summary>
    /// 录制中界面
    /// </summary>
    public GameObject RecordingWnd;

    /// <summary>
    /// 分享成功界面
    /// </summary>
    public GameObject DYShareSucWnd;
    
    /// <summary>
    /// Activated with a fixed message only when a rewarded ad still has not loaded after eight
    /// polls.
    /// </summary>
    public CommonTipsUI _CommonTipsUI;
    /// <summary>
    /// 录屏按钮
    /// </summary>
    public Button RecBtn;

    /// <summary>
    /// 结束录屏按钮
    /// </summary>
    public Button StopBtn;

    /// <summary>
    /// 是否录屏中
    /// </summary>
    private bool IsRec;

    /// <summary>
    /// 尝试次数
    /// </summary>
    private int TryTime;
    /// <summary>
    /// Init runs before the listeners are added, so the record button starts visible and the stop
    /// button hidden. RecBtn opens the record window rather than starting a recording.
    /// </summary>
    void Start()
    {
        Init();

        RecBtn.onClick.AddListener(ShowRecWnd);
        StopBtn.onClick.AddListener(ScreenRecordStop);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        // The checks let Init run with either button unassigned. IsRec starts false, so the first
        // ScreenRecordStart goes through.
        if (RecBtn)
            RecBtn.gameObject.SetActive(true);
        if (StopBtn)
            StopBtn.gameObject.SetActive(false);

        IsRec = false;
    }

    /// <summary>
    /// Created on the first read of the LightGameSDK property. Later reads return that same
    /// instance until the setter replaces it.
    /// </summary>
    LightGameSDK LGSDK;
    /// <summary>
    /// ssp同款sdk类
    /// </summary>
    public LightGameSDK LightGameSDK
    {
        get
        {
            if (LGSDK == null)
            {
                LGSDK = new LightGameSDK();
            }
            return LGSDK;
        }
        set
        {
            LGSDK = value;
        }
    }

    #region 全屏视频广告

    /// <summary>
    /// Requests a vertical full-screen ad. The full-screen interaction callback also calls it on
    /// close to fetch the next ad.
    /// </summary>
    public void LoadFullScreenVideoAdV()
    {
        Debug.Log("LoadFullScreenVideoAdV");
        LoadFullScreenVideoAd((int)LGFullScreenVideoAdDTO.OrientationType.VERTICAL, "YOUR_FULLSCREEN_CODE_ID");
    }

    /// <summary>
    /// 加载全屏视频
    /// </summary>
    /// <param name="orientation">全屏视频播放横竖屏</param>
    /// <param name="codeID">广告位 ID</param>
    void LoadFullScreenVideoAd(int orientation, string codeID)
    {
        // 建议不要重复加载，浪费资源，也会导致广告错乱
        if (lgFullScreenVideoAd != null)
        {
            // While a loaded ad is still unshown, no new load starts. ShowFullScreenVideoAd clears
            // the field, which lets the next load proceed.
            Debug.LogError("广告已经加载");
            return;
        }
        // If the SDK returns no manager, nothing is requested and no callback fires, so
        // lgFullScreenVideoAd stays null.
        LGAdManager adManager = LightGameSDK.GetADManager();
        if (adManager != null)
        {
            //构建请求对象
            LGFullScreenVideoAdDTO dto = new LGFullScreenVideoAdDTO();
            // 全屏视频 ID
            dto.SetCodeID(codeID);
            // 全屏视频 期望的素材大小
            dto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(750, 1334));
            // 全屏视频 播放方向
            dto.SetVideoPlayOrientation(orientation);

            // 加载全屏视频资源
            adManager.LoadFullScreenVideoAd(dto, new LGFullScreenVideoAdCallback(this));
        }
    }

    /// <summary>
    /// On success it attaches the interaction and download listeners before storing the ad, so the
    /// ad ShowFullScreenVideoAd finds is already wired.
    /// </summary>
    class LGFullScreenVideoAdCallback : ILGFullScreenVideoAdCallback
    {
        private AdMgr adMgr;

        public LGFullScreenVideoAdCallback(AdMgr adMgr)
        {
            this.adMgr = adMgr;
        }

        /// <summary>
        /// A failed load only logs. lgFullScreenVideoAd stays null, so a later show reports that
        /// nothing is loaded.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("OnFullScreenError: " + message);
        }

        public void OnFullScreenVideoAdLoad(LGFullScreenVideoAd ad)
        {
            Debug.Log("OnFullScreenAdLoad");

            //设置全屏视频 事件监听
            ad.SetInteractionCallback(new LGFullScreenAdInteractionCallback(adMgr));

            //按钮交互类型的全屏，会自动下载apk
            ad.SetDownloadCallback(new LGAppDownloadCallback(adMgr));
            adMgr.lgFullScreenVideoAd = ad;
            Debug.Log("type:" + adMgr.lgFullScreenVideoAd.GetInteractionType());
        }
    }

    /// <summary>
    /// Only OnAdClose acts, by requesting the next full-screen ad. The other events just log.
    /// </summary>
    class LGFullScreenAdInteractionCallback : ILGFullScreenVideoAdInteractionCallback
    {
        private AdMgr adMgr;

        public LGFullScreenAdInteractionCallback(AdMgr adMgr)
        {
            this.adMgr = adMgr;
        }

        /// <summary>
        /// 广告展示时的回调
        /// </summary>
        public void OnAdShow()
        {
            Debug.Log("fullScreenVideoAd show");
        }

        /// <summary>
        /// 视频的下载区域被点击
        /// </summary>
        public void OnAdVideoBarClick()
        {
            Debug.Log("fullScreenVideoAd bar click");
        }

        /// <summary>
        /// 关闭广告的回调，广告关闭后自动重新拉取下一条广告
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("fullScreenVideoAd close");
            // 广告播放完ennd
            adMgr.LoadFullScreenVideoAdV();
        }

        /// <summary>
        /// 全屏视频的视频播放完成的回调
        /// </summary>
        public void OnVideoComplete()
        {
            Debug.Log("fullScreenVideoAd complete");
        }

        /// <summary>
        /// 全屏视频的视频播放出错的回调
        /// </summary>
        public void OnVideoError()
        {
            Debug.Log("fullScreenVideoAd OnVideoError");
        }

        /// <summary>
        /// 全屏视频的视频播放时下滑跳过视频（扩展回调）
        /// </summary>
        public void OnSkippedVideo()
        {
            Debug.Log("fullScreenVideoAd OnSkippedVideo");
        }
    }

    /// <summary>
    /// 展示全屏视频
    /// </summary>
    public void ShowFullScreenVideoAd()
    {
        if(lgFullScreenVideoAd == null)
        {
            Debug.LogError("请先加载广告");
            return;
        }
        // Showing uses up the cached ad. Clearing the field right after lets the next load pass
        // its guard, and a second show before any reload logs an error instead of replaying.
        lgFullScreenVideoAd.ShowFullScreenVideoAd();
        lgFullScreenVideoAd = null;
    }

    #endregion

    #region 激励视频广告
    /// <summary>
    /// 加载视频
    /// </summary>
    public void LoadAdV()
    {
        // Each call issues a new request when a manager exists. A later successful load replaces
        // whatever rewardAd holds.
        Debug.Log("LoadAdV");
       
        LGAdManager adManager = LightGameSDK.GetADManager();

        // 构建请求参数
        LGRewardVideoAdDTO dto = new LGRewardVideoAdDTO();
        // 激励视频 ID
        dto.SetCodeID("YOUR_REWARD_CODE_ID");
        // 可不传，建议传用户的唯一标识
        dto.SetUserID("user123");
        // 激励视频的奖励名称
        dto.SetRewardName("金币");
        // 激励视频的数量
        dto.SetRewardAmount(5);
        // 上传服务端校验
        dto.SetExtra("media_extra");
        // 激励视频期望素材宽高
        dto.SetExpectedImageSize(new LGBaseConfigAdDTO.ExpectedImageSize(1080, 1920));
        // 激励视频播放屏幕方向
        dto.SetVideoPlayOrientation(LGRewardVideoAdDTO.OrientationType.VERTICAL);

        // The request event is logged only when a load is actually issued.
        if (adManager != null)
        {
            LGLogManager.OnEventV3("gt_ad_request", "{lev:\"1\",ad_type:\"激励视频\"}");
            // 加载激励视频
            adManager.LoadRewardVideoAd(dto, new LGRewardVideoAdCallback(this));
        }
    }

    /// <summary>
    /// 显示广告
    /// </summary>
    public void ShowAdVideoByType(VideoType Type)
    {
        // The mask goes up before the wait so input is blocked during the delay. videoType is
        // stored now because the ad callbacks read it later.
        LGLogManager.OnEventV3("gt_ad_button_click", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"开始游戏按钮\"}");
        AdMask.SetActive(true);
        videoType = Type;
        StartCoroutine(DelayShowAdVideoByType());
      
    }

    IEnumerator DelayShowAdVideoByType()
    {
        // After a fixed two-second wait, a cached ad is shown at once. With no ad, the method
        // falls back to a load plus polling.
        yield return new WaitForSeconds(2f);
        if (rewardAd != null)
        {
            // 当前资源可用
            // 弹出激励视频广告
            AdMask.SetActive(false);
            LGLogManager.OnEventV3("gt_ad_show", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"开始游戏按钮\"}");
            rewardAd.ShowRewardVideoAd();
        }
        else
        {
            // TryTime is reset before the first poll. Failure is therefore reported after eight
            // three-second polls, about 2 + 8×3 = 26 seconds after the button press.
            LoadAdV();
            TryTime = 0;
            StartCoroutine(DelayTryAdVideo());
        }
    }


    /// <summary>
    /// Same wait-then-show pattern as ShowAdVideoByType, but videoType is fixed to TiShi and a
    /// different reason is logged.
    /// </summary>
    public void ShowRewardAdVideo()
    {
        LGLogManager.OnEventV3("gt_ad_button_click", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"答题帮助\"}");
        AdMask.SetActive(true);
        videoType = VideoType.TiShi;
        StartCoroutine(DelayShowRewardAdVideo());

    }

    IEnumerator DelayShowRewardAdVideo()
    {
        yield return new WaitForSeconds(2f);
        if (rewardAd != null)
        {
            // 当前资源可用
            // 弹出激励视频广告
            AdMask.SetActive(false);
            LGLogManager.OnEventV3("gt_ad_show", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"答题帮助\"}");
            rewardAd.ShowRewardVideoAd();
        }
        else
        {
            LoadAdV();
            TryTime = 0;
            StartCoroutine(DelayTryAdVideo());
        }
    }

    /// <summary>
    /// Same pattern with videoType fixed to Revivie, so a failure or an unverified close goes to
    /// the love-question UI.
    /// </summary>
    public void ShowReviveAdVideo()
    {
        LGLogManager.OnEventV3("gt_ad_button_click", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"测试答题复活\"}");
        AdMask.SetActive(true);
        videoType = VideoType.Revivie;
        StartCoroutine(DelayShowReviveAdVideo());

    }

    IEnumerator DelayShowReviveAdVideo()
    {
        yield return new WaitForSeconds(2f);
        if (rewardAd != null)
        {
            // 当前资源可用
            // 弹出激励视频广告
            AdMask.SetActive(false);
            LGLogManager.OnEventV3("gt_ad_show", "{lev:\"1\",ad_type:\"激励视频\",ad_reason:\"测试答题复活\"}");
            rewardAd.ShowRewardVideoAd();
        }
        else
        {
            LoadAdV();
            TryTime = 0;
            StartCoroutine(DelayTryAdVideo());
        }
    }

    IEnumerator DelayTryAdVideo()
    {
        yield return new WaitForSeconds(3f);
        if (rewardAd != null)
        {
            // 当前资源可用
            // 弹出激励视频广告
            AdMask.SetActive(false);
            LGLogManager.OnEventV3("gt_ad_show", "{lev:\"1\",ad_type:\"激励视频\"}");
            rewardAd.ShowRewardVideoAd();
        }
        else
        {
            // 当前资源不可用，继续重试，超过次数后提示失败
            TryTime++;
            // Example: polls one to seven find no ad and each schedules another. Poll eight raises
            // TryTime to 8, lowers the mask and shows the tip.
            if (TryTime >= 8)
            {
                AdMask.SetActive(false);
                _CommonTipsUI.gameObject.SetActive(true);
                _CommonTipsUI.ShowTips("加载视频失败,请稍候重试");
                // Failure goes by videoType. TiShi goes to QuestionUI, Revivie to the
                // love-question UI and UnlockSkip to VideoUI. The unlock kinds and Ticket go to
                // ChapterMain, and any other value only gets the tip.
                if (videoType == VideoType.TiShi)
                {
                    _QuestionUI.OnAdVideoFailed();
                }
                else if (videoType == VideoType.Revivie)
                {
                    _LoveQuestion.OnAdVideoFailed();
                }
                else if (videoType == VideoType.UnlockHD)
                {
                    _ChapterMain.OnUnlockHDFailed();
                }
                else if (videoType == VideoType.UnlockReplay)
                {
                    _ChapterMain.OnUnlockReplayFailed();
                }
                else if (videoType == VideoType.UnlockReview)
                {
                    _ChapterMain.OnUnlockReviewFailed();
                }
                else if (videoType == VideoType.UnlockSkip)
                {
                    _VideoUI.OnUnlockSkipFailed();
                }
                else if (videoType == VideoType.UnlockTest)
                {
                    _ChapterMain.OnUnlockTestFailed();
                }
                else if (videoType == VideoType.UnlockChapter)
                {
                    _ChapterMain.OnUnlockChapterFailed();
                }
                else if (videoType == VideoType.Ticket)
                {
                    _ChapterMain.OnAdVideoFailed();
                }
                // Reset so a later fallback starts from zero, although every fallback path also
                // resets it before polling.
                TryTime = 0;
            }
            else
            {
                // Each retry starts a fresh coroutine from the finishing one, so one fallback
                // keeps a single poll chain running.
                StartCoroutine(DelayTryAdVideo());
            }
           
        }
    }

    /// <summary>
    /// 激励视频加载回调
    /// </summary>
    class LGRewardVideoAdCallback : ILGRewardVideoAdCallback
    {
        /// <summary>
        /// One callback per LoadAdV call, holding the manager it writes the loaded ad back into.
        /// </summary>
        private AdMgr adMgr;
        public LGRewardVideoAdCallback(AdMgr admgr)
        {
            adMgr = admgr;
        }

        /// <summary>
        /// A load error only logs. rewardAd keeps its value, so a pending poll chain keeps waiting
        /// until its eight tries run out.
        /// </summary>
        public void OnError(int code, string message)
        {
            // 无资源回调
            Debug.LogError("OnRewardError: " + message);
        }

        /// <summary>
        /// Each loaded ad gets a new interaction callback, so its rewardVerified starts false and a
        /// verify from an earlier ad cannot carry over.
        /// </summary>
        public void OnRewardVideoAdLoad(LGRewardVideoAd ad)
        {
            // 加载激励视频广告
            Debug.Log("OnRewardVideoAdLoad");

            // 设置激励视频事件监听
            ad.SetInteractionCallback(new LGRewardAdInteractionCallback(adMgr));

            // 按钮交互类型的激励，会自动下载apk
            ad.SetDownloadCallback(new LGAppDownloadCallback(adMgr));
            LGLogManager.OnEventV3("gt_ad_send", "{lev:\"1\",ad_type:\"激励视频\"}");
            // Storing the ad here is what the delayed show coroutines and the poll chain check
            // for.
            adMgr.rewardAd = ad;
        }

        /**
        * 激励视频预加载完成回调
        */
        public void OnRewardVideoCached()
        {
            Debug.Log("OnRewardVideoCached");
        }

        
    }

    /// <summary>
    /// 激励视频事件监听
    /// </summary>
    class LGRewardAdInteractionCallback : ILGRewardAdInteractionCallback
    {
        /// <summary>
        /// Gives the close handler access to videoType, the UI targets and rewardAd.
        /// </summary>
        private AdMgr adMgr;
        /// <summary>
        /// Set by OnRewardVerify; an ad closed early or not verified leaves it false.
        /// </summary>
        private bool rewardVerified;
        public LGRewardAdInteractionCallback(AdMgr admgr)
        {
            adMgr = admgr;
        }

        /// <summary>
        /// 广告展示时的回调
        /// </summary>
        public void OnAdShow()
        {
            Debug.Log("rewardVideoAd show");
        }

        /// <summary>
        /// 视频的下载区域被点击
        /// </summary>
        public void OnAdVideoBarClick()
        {
            Debug.Log("rewardVideoAd bar click");
        }

        /// <summary>
        /// 关闭广告的回调，广告关闭后不会自动重新拉取下一条广告，需在OnAdClose()重新拉取下一条
        /// </summary>
        public void OnAdClose()
        {
            // The unlock is granted here on close for every videoType below, once OnRewardVerify
            // has verified the reward.
            Debug.Log("rewardVideoAd close");
           
            // The test uses Unity's overloaded bool, which is false once the manager's object is
            // destroyed, so the UI routing is skipped then.
            if (adMgr)
            {
                // 广告播放完ennd
                if (!rewardVerified)
                {
                    // Nothing is granted; a revive that is not earned ends the run as a failed ad does.
                    if (adMgr.videoType == VideoType.Revivie)
                    {
                        adMgr._LoveQuestion.OnAdVideoFailed();
                    }
                }
                else if (adMgr.videoType == VideoType.TiShi)
                {
                    // A verified reward goes by videoType: TiShi to QuestionUI, Revivie to the
                    // love-question UI, UnlockSkip to VideoUI, and the other unlock kinds and
                    // Ticket to ChapterMain.
                    adMgr._QuestionUI.OnAdVideoClose();
                }
                else if(adMgr.videoType == VideoType.Revivie)
                {
                    adMgr._LoveQuestion.OnAdVideoClose();
                }
                else if (adMgr.videoType == VideoType.UnlockReplay)
                {
                    adMgr._ChapterMain.OnAdVideoCloseUnlockReplay();
                }
                else if (adMgr.videoType == VideoType.UnlockReview)
                {
                    adMgr._ChapterMain.OnAdVideoCloseUnlockReview();
                }
                else if (adMgr.videoType == VideoType.UnlockTest)
                {
                    adMgr._ChapterMain.OnAdVideoCloseUnlockTest();
                }
                else if (adMgr.videoType == VideoType.UnlockHD)
                {
                    adMgr._ChapterMain.OnAdVideoCloseUnlockHD();
                }
                else if (adMgr.videoType == VideoType.UnlockSkip)
                {
                    adMgr._VideoUI.OnAdVideoCloseUnlockSkip();
                }
                else if (adMgr.videoType == VideoType.UnlockChapter)
                {
                    adMgr._ChapterMain.OnAdVideoCloseUnlockChapter();
                }
                else if (adMgr.videoType == VideoType.Ticket)
                {
                    adMgr._ChapterMain.OnAdVideoClose();
                }
                else
                {
                    // Reached only for a verified reward whose videoType matches no branch.
                    // Nothing is granted.
                    Debug.Log("v 9");
                }
            }

            // 广告关闭后，要重新广告加载和缓存
            adMgr.rewardAd = null;
            // rewardAd is cleared before the reload, so a show requested meanwhile takes the
            // polling path instead of reusing the closed ad.
            adMgr.LoadAdV();
        }

        /// <summary>
        /// 视频播放完成回调
        /// </summary>
        public void OnVideoComplete()
        {
            Debug.Log("rewardVideoAd complete");
        }

        /// <summary>
        /// 视频出现错误回调，不一定影响下次使用，如果下个视频可以加载出来下次使用可以继续，不能再使用回调 OnRewardVideoCached
        /// </summary>
        public void OnVideoError()
        {
            Debug.LogError("rewardVideoAd error");
        }

        /// <summary>
        /// 视频播放完成后奖励验证回调，rewardVerify：是否有效，rewardAmount：奖励数量，rewardName：奖励名称
        /// </summary>
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            // Only the verify result decides the grant on close; the amount and name are logged.
            Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
            // Each call overwrites the flag, so the last verify result before close decides the
            // grant.
            rewardVerified = rewardVerify;
        }
    }

    /// <summary>
    /// 监听应用下载状态的回调
    /// 调用时机：
    /// 1.App广告下载的各个阶段
    /// </summary>
    class LGAppDownloadCallback : ILGAppDownloadCallback
    {
        /// <summary>
        /// Each download stage only logs. No state in the manager changes.
        /// </summary>
        private AdMgr adMgr;
        public LGAppDownloadCallback(AdMgr admgr)
        {
            adMgr = admgr;
        }

        /// <summary>
        /// 无下载动作
        /// </summary>
        public void OnIdle()
        {

        }

        /// <summary>
        /// 下载中
        /// </summary>
        /// <param name="totalBytes">下载的应用apk的大小</param>
        /// <param name="currBytes">已经下载的文件大小</param>
        /// <param name="fileName">正在下载的文件名</param>
        /// <param name="appName">正在下载的应用名称</param>
        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {

            Debug.Log("下载中，点击下载区域暂停");
        }

        /// <summary>
        /// 下载暂停
        /// </summary>
        /// <param name="totalBytes">下载的应用apk的大小</param>
        /// <param name="currBytes">已经下载的文件大小</param>
        /// <param name="fileName">正在下载的文件名</param>
        /// <param name="appName">正在下载的应用名称</param>
        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {

            Debug.Log("下载暂停，点击下载区域继续");
        }

        /// <summary>
        /// 下载失败
        /// </summary>
        /// <param name="totalBytes">下载的应用apk的大小</param>
        /// <param name="currBytes">已经下载的文件大小</param>
        /// <param name="fileName">正在下载的文件名</param>
        /// <param name="appName">正在下载的应用名称</param>
        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {

            Debug.LogError("下载失败，点击下载区域重新下载");
        }
        /// <summary>
        /// 下载完成，安装时会回调一次
        /// </summary>
        /// <param name="totalBytes">下载的应用apk的大小</param>
        /// <param name="fileName">正在下载的文件名</param>
        /// <param name="appName">正在下载的应用名称</param>
        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {

            Debug.Log("下载完成，点击下载区域重新下载");
        }

        /// <summary>
        /// 安装完成
        /// </summary>
        /// <param name="fileName">正在下载的文件名</param>
        /// <param name="appName">正在下载的应用名称</param>
        public void OnInstalled(string fileName, string appName)
        {

            Debug.Log("安装完成，点击下载区域打开");
        }
    }

    #endregion

    #region 分享-抖音
    /// <summary>
    /// 分享抖音
    /// </summary>
    /// <param name="FileName"></param>
    public void ShareDY(string FileName)
    {
        //构建分享视频类
        LGDouyinShareDTO shareVideoDTO = new LGDouyinShareDTO();
        //需要传入视频文件
        shareVideoDTO.SetShareType(LGDouyinShareDTO.Type.VIDEO);
        //视频文件地址
        shareVideoDTO.AddFilePath(Application.persistentDataPath + "/" + FileName + ".mp4");
        //分享回调的 返回类名 示例代码在 BaseUnityActivity中
        shareVideoDTO.SetBackClass(GetActivityClassPath(LightGameSDK.GetActivity()));
        //小玩法应用信息
        shareVideoDTO.SetDyMicroAPPInfo(BuildDyMicroAPPInfo());

        // 抖音入口分享
        LGSDK.DouYinShare(shareVideoDTO, new DouYinShareCallback(this));
    }

    public void OnDYShareSuc()
    {
        // Sends the points request unless flagObj in the player data records pointed as non-zero.
        // With no flagObj, the request is always sent.
        if(Singleton<Global>.Instance.PlayerData.GetField("flagObj"))
        {
            // int.Parse throws on text that is not an integer, which ends the method without a
            // request.
            int flag = int.Parse(Singleton<Global>.Instance.PlayerData.GetField("flagObj").GetField("pointed").ToString());
            // 如果尚未加分
            if (flag == 0)
            {
                StartCoroutine(MsgHandle.Instance.SendAddPointNewMsg(_ChapterMain.OnAddPointAck));
            }
        }
        else
        {
            StartCoroutine(MsgHandle.Instance.SendAddPointNewMsg(_ChapterMain.OnAddPointAck));
        }

    }

    /// <summary>
    /// Used by ShareDY and by a recording success. Only OnSuc acts, handing control to
    /// OnDYShareSuc. Failures and album saves just log.
    /// </summary>
    class DouYinShareCallback : ILGDouYinShareCallback
    {
        private AdMgr adMgr;
        public DouYinShareCallback(AdMgr adMgr)
        {
            this.adMgr = adMgr;
        }


        public void OnFail(LGDouYinShareResult shareResult)
        {
            Debug.Log("example douyinshare OnFail" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg);

        }

        public void OnSuc(LGDouYinShareResult shareResult)
        {
            Debug.Log("example douyinshare OnSuc StayInDouYin:" + shareResult.Errno + ",errmsg:"
                      + shareResult.ErrMsg + ",StayInDouYin:" + shareResult.StayInDouYin);

            adMgr.OnDYShareSuc();
        }


        public void OnSaveAlbum(List<string> filePathList)
        {
            Debug.Log("example douyinshare OnSaveAlbum");
            foreach (string item in filePathList)
            {
                Debug.Log("example douyinshare OnSaveAlbum item:" + item);
            }
        }


    }

    /// <summary>
    /// Logs the editing progress and the result, including the edited video path. It calls nothing
    /// on the manager.
    /// </summary>
    class AIVideoEditorShareCallback : ILGAIVideoEditorShareCallback
    {
        private AdMgr adMgr;
        public AIVideoEditorShareCallback(AdMgr adMgr)
        {
            this.adMgr = adMgr;

        }

        public void OnEditingProgress(int progress)
        {
            Debug.LogFormat("example OnEditingProgress = {0}", progress);
        }


        public void OnFail(LGAIVideoEditorShareResult shareResult)
        {
            Debug.Log("example AI editor OnFail" + shareResult.Errno + ",errmsg:" + shareResult.ErrMsg);

        }

        public void OnSuc(LGAIVideoEditorShareResult shareResult)
        {
            Debug.Log("example AI editor OnSuc" + shareResult.Errno + ",errmsg:"
                      + shareResult.ErrMsg + ",StayInDouYin：" + shareResult.StayInDouYin
                      + ",AiEditedVideoPath:" + shareResult.AiEditedVideoPath);
        }

    }
    #endregion
    #region 录制-抖音
    /// <summary>
    /// 开始录屏
    /// </summary>
    public void ScreenRecordStart()
    {
        // IsRec makes a second press during a recording do nothing. The buttons flip before the
        // SDK replies, and OnRecFailed restores them if it fails.
        if (!IsRec)
        {
            IsRec = true;
            RecBtn.gameObject.SetActive(false);
            StopBtn.gameObject.SetActive(true);
            ScreenRecord(LGScreenRecordOperate.START);
        }
    }

    /// <summary>
    /// 暂停录屏
    /// </summary>
    public void ScreenRecordPause()
    {
        // Pause and resume go straight to the SDK without changing IsRec or the buttons.
        ScreenRecord(LGScreenRecordOperate.PAUSE);
    }
    /// <summary>
    /// 继续录屏
    /// </summary>
    public void ScreenRecordResume()
    {
        ScreenRecord(LGScreenRecordOperate.RESUME);
    }
    /// <summary>
    /// 打开录屏界面
    /// </summary>
    public void ShowRecWnd()
    {
        // Opens the record window on its start page. Recording begins only when ScreenRecordStart
        // is called.
        if (RecWnd)
        {
            RecWnd.SetActive(true);
        }
        if (RecStartWnd)
        {
            RecStartWnd.SetActive(true);
        }
        if (RecordingWnd)
        {
            RecordingWnd.SetActive(false);
        }
    }
    /// <summary>
    /// 结束录屏
    /// </summary>
    public void ScreenRecordStop()
    {
        // Mirrors ScreenRecordStart: a stop while not recording does nothing.
        if (IsRec)
        {
            IsRec = false;
            RecBtn.gameObject.SetActive(true);
            StopBtn.gameObject.SetActive(false);
            ScreenRecord(LGScreenRecordOperate.STOP);
        }
    }


    /// <summary>
    /// Called from the record callback's OnFail for any operation. It returns to the idle state so
    /// the record button shows again.
    /// </summary>
    public void OnRecFailed()
    {
        IsRec = false;
        RecBtn.gameObject.SetActive(true);
        StopBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// 屏幕录制
    /// </summary>
    /// <param name="operate"></param>
    private void ScreenRecord(LGScreenRecordOperate operate)
    {
        // Every operation gets a new callback bound to this manager and the current SDK instance.
        LGScreenRecordDTO dto = new LGScreenRecordDTO();
        //操作类型
        dto.Operate = operate;
        //屏幕录制监听类
        LightGameSDK.ScreenRecordOperate(dto, new ScreenRecordCallback(this, LightGameSDK));
    }

    /// <summary>
    /// 屏幕录制监听类
    /// </summary>
    class ScreenRecordCallback : ILGScreenRecordCallback
    {
        private AdMgr adMgr;
        private LightGameSDK lightGameSDK;
        public ScreenRecordCallback(AdMgr adMgr, LightGameSDK lightGameSDK)
        {
            this.adMgr = adMgr;
            this.lightGameSDK = lightGameSDK;
        }

        public void OnFail(LGScreenRecordResult recordResult)
        {
            Debug.Log("example screen record OnFail : " + recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
            adMgr.OnRecFailed();
        }

        /// <summary>
        /// Any success here shares RecordFilePath to Douyin at once, using the same back class and
        /// micro-app info as ShareDY. A completed share then runs the OnDYShareSuc points request.
        /// </summary>
        public void OnSuc(LGScreenRecordResult recordResult)
        {
            Debug.Log("example screen record OnSuc RecordFilePath:" + recordResult.RecordFilePath + recordResult.Errno + ",errmsg:" + recordResult.ErrMsg);
           
            // 默认自动缓存该次录屏，如需分享该次录屏可以参考下方代码
            LGDouyinShareDTO shareVideoDTO = new LGDouyinShareDTO();
            shareVideoDTO.SetShareType(LGDouyinShareDTO.Type.VIDEO);
            shareVideoDTO.AddFilePath(recordResult.RecordFilePath);
            shareVideoDTO.SetBackClass(adMgr.GetActivityClassPath(LightGameSDK.GetActivity()));
            shareVideoDTO.SetDyMicroAPPInfo(adMgr.BuildDyMicroAPPInfo());
            lightGameSDK.DouYinShare(shareVideoDTO, new DouYinShareCallback(adMgr));
        }

        public void OnEditingProgress(int progress)
        {
        }

        public void AutoStopRecod(LGScreenRecordResult recordResult)
        {
        }
    }
    #endregion

    /// <summary>
    /// Reads the activity's class name through getComponentName().getClassName(). AndroidJavaObject
    /// calls work only on an Android player.
    /// </summary>
    string GetActivityClassPath(AndroidJavaObject activityObj)
    {
        return activityObj.Call<AndroidJavaObject>("getComponentName").Call<String>("getClassName");
    }
    private LGDouyinShareDTO.DyMicroAPPInfo BuildDyMicroAPPInfo()
    {
        // Builds new micro-app info for each share. The title and description are the same text,
        // and the app URL repeats the app id.
        LGDouyinShareDTO.DyMicroAPPInfo dyMicroAPPInfo = new LGDouyinShareDTO.DyMicroAPPInfo();
        dyMicroAPPInfo.SetAppTitle("求婚大作战");
        dyMicroAPPInfo.SetDescription("求婚大作战");
        dyMicroAPPInfo.SetAppId("YOUR_MICRO_APP_ID");
        dyMicroAPPInfo.SetAppUrl("sslocal://microapp?app_id=YOUR_MICRO_APP_ID");
        return dyMicroAPPInfo;
    }
}
