/*
 * Declares the enums and callback interfaces through which the FenvaDex.Union layer reports
 * results back to game code: ad loads, ad interaction, app downloads, sharing, screen recording
 * and log-ID changes. Load callbacks pair OnError with a method that hands over the loaded ad
 * object. Separate interaction callbacks then report that ad being shown, clicked, closed or
 * finished. Everything here is a contract only: no type holds state, and implementers just receive
 * the calls.
 */
using FenvaDex.Union;
using System.Collections.Generic;
using UnityEngine;
namespace FenvaDex.Union
{
    public enum LGADouyinOpenSDKShareMediaType
    {
        LGADouyinOpenSDKShareMediaTypeImage = 0,

        LGADouyinOpenSDKShareMediaTypeVideo = 1
    }

    /// <summary>
    /// Success is 0 and every failure code is negative, so a single code &lt; 0 test catches any
    /// failure, including a user cancel.
    /// </summary>
    public enum LGADouyinOpenSDKErrorCode
    {
        LGADouyinOpenSDKSuccess = 0,
        LGADouyinOpenSDKErrorCodeCommon = -1, // default fail
        LGADouyinOpenSDKErrorCodeUserCanceled = -2, // user cancel
        LGADouyinOpenSDKErrorCodeSendFailed = -3, // send failed
        LGADouyinOpenSDKErrorCodeAuthDenied = -4, // auth failed
        LGADouyinOpenSDKErrorCodeUnsupported = -5, // unsupported request
    }

    /// <summary>
    /// Values 0 to 3 are explicit, so each operation keeps its integer whatever the member order.
    /// </summary>
    public enum LGScreenRecordOperate
    {
        START = 0,
        PAUSE = 1,
        RESUME = 2,
        STOP = 3
    }

    public interface ILGAppDownloadCallback
    {
        void OnIdle();

        /// <summary>
        /// A progress ratio is currBytes / totalBytes, e.g. 25 of 100 bytes gives 25%; a totalBytes
        /// of zero must be handled before dividing.
        /// </summary>
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFinished(long totalBytes, string fileName, string appName);

        void OnInstalled(string fileName, string appName);
    }

    public interface ILGAppParam
    {
        Dictionary<string, string> GetAppSSIDs();

        Dictionary<string, string> GetExtraParams();
    }

    public interface ILGDislikeInteractionCallback
    {
        void OnSelected(int index, string value);

        void OnCancel();
    }

    public interface ILGDouYinShareCallback
    {
        void OnFail(LGDouYinShareResult shareResult);

        void OnSuc(LGDouYinShareResult shareResult);

        void OnSaveAlbum(List<string> filePathList);
    }

    /// <summary>
    ///  页面交互事件监听
    /// </summary>
    public interface ILGFullScreenVideoAdInteractionCallback
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnSkippedVideo();

        void OnVideoError();
    }

    /// <summary>
    ///  视频加载事件监听
    /// </summary>
    public interface ILGFullScreenVideoAdCallback
    {
        void OnError(int code, string message);

        void OnFullScreenVideoAdLoad(LGFullScreenVideoAd ad);
    }

    public interface ILGLogDataChangeCallback
    {
        void OnIdLoaded(string did, string iid, string ssid);

        /// <summary>
        /// Each of the three ids arrives as an old and new value pair, in did, iid, ssid order.
        /// </summary>
        void OnIdChanged(string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid);

        /// <summary>
        /// Implementers must match these lower-case names exactly, since interface members are case
        /// sensitive.
        /// </summary>
        void onConfigChanged(string jsonStr);

        void onAbConfigChanged(string jsonStr, string s);
    }

    public interface ILGNativeAdInteractionCallback
    {
        void OnAdClicked();

        void OnAdShow();

        void OnAdDismiss();
    }
    public interface ILGNativeBannerAdCallback
    {
      void OnError(int code, string message);

      /// <summary>
      /// The first parameter is UnityEngine's AndroidJavaObject, so implementations of this
      /// interface depend on the Android bridge type.
      /// </summary>
      void OnNativeAdLoad(AndroidJavaObject list, LGNativeAd ad);
    }

    public interface ILGRewardAdInteractionCallback
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnVideoError();

        /// <summary>
        /// Carries the verification flag together with the amount and name, so an implementer can
        /// check rewardVerify before using the other two.
        /// </summary>
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    /// <summary>
    /// 激励视频广告回调
    /// </summary>
    public interface ILGRewardVideoAdCallback
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(LGRewardVideoAd ad);
    }

    public interface ILGScreenRecordCallback
    {
        void OnFail(LGScreenRecordResult recordResult);

        void OnSuc(LGScreenRecordResult recordResult);

        void OnEditingProgress(int progress);

        void AutoStopRecod(LGScreenRecordResult recordResult);
    }

    public interface ILGAIVideoEditorShareCallback
    {
        void OnFail(LGAIVideoEditorShareResult shareResult);

        void OnSuc(LGAIVideoEditorShareResult shareResult);

        void OnEditingProgress(int progress);
    }

    /// <summary>
    /// Values start at 2, with UNKNOWN as -1; casting 0 or 1 to this enum gives an unnamed value,
    /// not UNKNOWN.
    /// </summary>
    public enum LGAdInteractionType
    {
        BROWSER = 2,
        LANDING_PAGE = 3,
        DOWNLOAD = 4,
        DIAL = 5,
        UNKNOWN = -1
    }

    //打印的日志等级
    public enum BUAdSDKLogLevel
    {
        /// <summary>
        /// No explicit values, so the members take 0, 1 and 2 in declaration order, and reordering
        /// them changes what each integer means.
        /// </summary>
        BUAdSDKLogLevelNone, //不输出日志
        BUAdSDKLogLevelError, //只输出必要日志
        BUAdSDKLogLevelDebug //输出全部日志
    }

}
