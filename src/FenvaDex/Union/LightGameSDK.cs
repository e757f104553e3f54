/*
 * Wraps a static Java SDK class so Unity code can initialise the SDK, request permissions, share
 * videos, record the screen, open an editor share page, show a floating window and get an ad
 * manager. Calls that need the Android UI thread are wrapped in an AndroidJavaRunnable and posted
 * to the cached Unity activity with runOnUiThread. Asynchronous results come back through nested
 * AndroidJavaProxy classes, which parse the Java result into a C# result object and pass it to the
 * caller's interface through UnityDispatcher.PostTask. The activity is cached statically, and the
 * ad manager wrapper is cached per instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenvaDex.Union
{
    public class LightGameSDK
    {
        #region Android SDK Init
        // Android sdk 对象
        private static readonly AndroidJavaClass Instance = new AndroidJavaClass("com.ss.union.game.sdk.LGSDK");

        
        /// <summary>
        /// GetActivity fills this lazily from UnityPlayer.currentActivity, and nothing in this
        /// class resets it, so every later call reuses the first activity it obtained.
        /// </summary>
        private static AndroidJavaObject activity;
        /// <summary>
        /// Per-instance cache for the wrapper built in GetADManager.
        /// </summary>
        private LGAdManager adManager;
        #endregion

        #region 跳转相关接口
        public static AndroidJavaObject GetActivity()
           {
               // The lookup runs only while the cache is null. If currentActivity is still null,
               // the next call tries again.
               if (activity == null)
               {
                   // 获取Unity的Activity
                   AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                   Debug.Log("unityPlayer:" + jc);
                   activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                   Debug.Log("unityPlayer activity:" + activity);
               }
               return activity;
           }
        
        public static AndroidJavaObject GetApplicationContext(AndroidJavaObject activity)
        {
            // The caller must pass a non-null activity; Init and RequestPermissionIfNecessary pass
            // the result of GetActivity() here.
            return activity.Call<AndroidJavaObject>("getApplicationContext");
        }
        #endregion
        
        /// <summary>
        /// 初始化函数
        /// </summary>
        public static void Init(LightGameConfig gameConfig)
        {
            //入参合法性检查，gameConfig teaconfig  , TTAdConfig
            if (gameConfig == null)
            {
                Debug.LogError("gameConfig or teaConfig or ttAdConfig can't be null ");
                return;
            }
            // 获取Unity的Activity
            AndroidJavaObject androidJavaObject = GetActivity();
            // The Java init runs on the Android UI thread. The activity and its application
            // context are looked up again inside the runnable, and gameConfig.Handle is passed as
            // the config argument.
            AndroidJavaRunnable runnable = () =>
            {
                Instance.CallStatic("init", GetApplicationContext(GetActivity()), gameConfig.Handle);
            };
            // Init returns at once and the Java init runs later on the UI thread, so calls made
            // right after Init may reach the SDK before its init has run.
            androidJavaObject.Call("runOnUiThread", runnable);
        }
        
        /// <summary>
        /// 请求权限 android sdk 26及以上
        /// </summary>
        public static void RequestPermissionIfNecessary()
        {
            // Unlike Init, this call runs synchronously on the calling thread, without
            // runOnUiThread.
            Instance.CallStatic("requestPermissionIfNecessary", GetApplicationContext(GetActivity()));
        }
        
        
        #region 媒体分享相关接口
        /// <summary>
        /// 抖音好友分享，支持视频分享和录制功能
        /// </summary>
        /// <param name="douyinShareDTO"></param>
        /// <param name="callback"></param>
        /// 统一结果回调类 LGDouYinShareResult
        /// 分享的状态码 -1 失败；0 成功； 
        /// errNo == -2    MSG: 未帮分享者安装抖音App(官方统一建议端内提示“没有安装抖音，分享失败”)
        /// errno == -3    MSG: 分享视频文件不可用
        /// errno == -4    MSG: 准备video的本地资源超时，建议重试分享
        /// errno == -5    MSG: 素材保存相册失败
        /// errno == -6    MSG: 和平精英40帧录制
        /// errno == -7    MSG: 分享视频不符合线上规范
        /// errno == -8    MSG: 抖音版本低于11.8
        /// errno == -9    MSG: 视频准备中，请稍后重试
        /// errno == -10   MSG: 视频格式错误
        /// errno == -31   MSG: 用户主动取消编辑/分享
        /// errno == -32   MSG: 转码失败
        public void DouYinShare(LGDouyinShareDTO douyinShareDTO, ILGDouYinShareCallback callback)
        {
            //入参合法性检查
            if (douyinShareDTO == null || callback == null)
            {
                Debug.LogError("LGDouyinShareDTO or ILGDouYinShareCallback can't be null ");
                return;
            }
            AndroidJavaObject androidJavaObject = GetActivity();
            AndroidJavaRunnable runnable = () =>
            {
                // The proxy is built inside the runnable, so on the UI thread. It wraps the
                // caller's interface so Java can reach onSuc, onFail and onSaveAlbum.
                DouYinShareCallback shareCallback = new DouYinShareCallback(callback);
                // This call passes the callback proxy first and the request object second.
                Instance.CallStatic("douYinShare", shareCallback, douyinShareDTO.GetDouyinDTO());
            };
            androidJavaObject.Call("runOnUiThread", runnable);
        }
        
        
        public void ShowFloatWindow(int x, int y, string identfiler)
        {
            AndroidJavaObject androidJavaObject = GetActivity();
            // Passes the activity and the x, y position straight to the Java create method.
            Instance.CallStatic("create", androidJavaObject, x, y);
        }

        public void DismissFloatWindow(string identfiler)
        {
            Debug.Log("DismissFloatWindow---");
        }

        public void DestoryFloatWindow(string identfiler)
        {
            Instance.CallStatic("destroy");
        }

        #region 录制相关接口
        
        /// <summary>
        /// 检查支持屏幕录制能力，5.0 以下不会触发授权框
        /// </summary>
        /// <returns>
        /// errno == 0 success;  errno == -83 录屏权限未授权；
        /// </returns>
        public static LGScreenRecordResult CheckSupScreenReocrd()
        {
            // Runs synchronously on the calling thread and parses the returned Java object at
            // once. If Java returns null, the result keeps its default values.
            AndroidJavaObject androidJavaObject = Instance.CallStatic<AndroidJavaObject>("checkSupScreenReocrd", GetActivity());
            LGScreenRecordResult lgResult = new LGScreenRecordResult();
            lgResult.ParseAndroidObj(androidJavaObject);
            return lgResult;
        }

        /// <summary>
        /// 录屏视频操作
        /// Note: 开始录制需要 Activity，Activity 的 API 调用要放到主线程执行
        /// </summary>
        /// <param name="recordDTO"></param>
        /// <param name="callback"></param>
        /// <para>
        /// 统一结果回调类 LGScreenRecordResult
        // 操作结果码
        // erron == 0 success;  erron == -81 上次录制未完成，请先停止上次录制；  erron == -82 暂停录制，请先进行录制；
        // erron == -83 录屏权限未授权；  erron == -84  系统 SDK 不支持录屏
        // erron == -6  分辨率小于 720p 不允许录制
        // errno == -3 录制视频文件异常，视频不可用
        // errno == -86 暂存素材空间不足，请清理手机空间后重试分享
        /// <para/>
        /// 
        public void ScreenRecordOperate(LGScreenRecordDTO recordDTO, ILGScreenRecordCallback callback)
        {
            //入参合法性检查
            if (recordDTO == null || callback == null)
            {
                Debug.LogError("LGScreenRecordDTO or ILGScreenRecordCallback can't be null ");
                return;
            }

            AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.ss.union.sdk.videoshare.dto.enums.LGScreenRecordOperate");
            // defaultOperate starts as the Java START constant, so any Operate value outside the
            // four cases below still sends START.
            AndroidJavaObject defaultOperate = androidJavaClass.GetStatic<AndroidJavaObject>("START");

            // Each C# value selects the Java enum constant of the same name; for example,
            // LGScreenRecordOperate.PAUSE reads the static PAUSE field.
            switch (recordDTO.Operate)
            {
                case LGScreenRecordOperate.START:
                    defaultOperate = androidJavaClass.GetStatic<AndroidJavaObject>("START");
                    break;
                case LGScreenRecordOperate.PAUSE:
                    defaultOperate = androidJavaClass.GetStatic<AndroidJavaObject>("PAUSE");
                    break;
                case LGScreenRecordOperate.RESUME:
                    defaultOperate = androidJavaClass.GetStatic<AndroidJavaObject>("RESUME");
                    break;
                case LGScreenRecordOperate.STOP:
                    defaultOperate = androidJavaClass.GetStatic<AndroidJavaObject>("STOP");
                    break;
            }
            AndroidJavaObject androidJavaObject = GetActivity();
            // The Java constant is resolved on the calling thread before posting. The lambda
            // captures it, and the recording operation then runs on the UI thread with the
            // activity, as the summary note requires.
            AndroidJavaRunnable runnable = () =>
            {
                ScreenRecordCallback screenCallback = new ScreenRecordCallback(callback);
                Instance.CallStatic("screenRecordOperate", GetActivity(), defaultOperate, screenCallback);
            };
            androidJavaObject.Call("runOnUiThread", runnable);
        }
        #endregion

        #region 预置素材编辑页
        /// <summary>
        /// AI预置素材编辑页
        /// </summary>
        /// <param name="shareDTO"></param>
        /// <param name="callback"></param>
        public void AIEditorVideoShare(LGAIVideoEditorShareDTO shareDTO, ILGAIVideoEditorShareCallback callback)
        {
            //入参合法性检查
            if (shareDTO == null || callback == null)
            {
                Debug.LogError("LGAIVideoEditorShareDTO or ILGAIVideoEditorShareCallback can't be null ");
                return;
            }
            AndroidJavaObject androidJavaObject = GetActivity();
            AndroidJavaRunnable runnable = () =>
            {
                AIVideoEditorShareCallback shareCallback = new AIVideoEditorShareCallback(callback);
                // Unlike DouYinShare, this call passes the request object first and the callback
                // proxy second.
                Instance.CallStatic("aiEditorVideoShare", shareDTO.GetAndroidJavaObject(), shareCallback);
            };
            androidJavaObject.Call("runOnUiThread", runnable);
        }
        #endregion
        #endregion

        #region 广告
        public LGAdManager GetADManager()
        {
            // The Java manager is fetched on every call, but only the first fetch is wrapped.
            // Later calls return the cached wrapper and do not use the newly fetched object.
            AndroidJavaObject androidJavaObject = Instance.CallStatic<AndroidJavaObject>("getAdManager");
            if (adManager == null) {
                adManager = new LGAdManager (androidJavaObject);
            }
            return adManager;
        }
        #endregion
        
        #region private
        /// <summary>
        /// Implements the Java share callback interface named in the base constructor.
        /// AndroidJavaProxy routes each Java call to the C# method with the matching name, so
        /// onFail, onSuc and onSaveAlbum must keep these exact names and parameter types.
        /// </summary>
        sealed class DouYinShareCallback : AndroidJavaProxy
        {
            private readonly ILGDouYinShareCallback douYinShareCallback;
            public DouYinShareCallback(ILGDouYinShareCallback douYinShareCallback) : base(
                "com.ss.union.sdk.videoshare.callback.LGDouYinShareCallback")
            {
                this.douYinShareCallback = douYinShareCallback;
            }

            public void onFail(AndroidJavaObject shareResultObj)
            {
                // A null wrapped callback turns every notification into a no-op. DouYinShare
                // rejects a null callback before it builds this proxy, so the check only matters
                // for other constructions.
                if (douYinShareCallback == null)
                {
                    return;
                }
                // The Java object is parsed here, during the proxy call, so only C# values are
                // captured by the posted task.
                LGDouYinShareResult shareResult = new LGDouYinShareResult();
                shareResult.ParseAndroidObj(shareResultObj);
                // The caller's callback is not invoked directly from the Java call; it is queued
                // with UnityDispatcher.PostTask.
                UnityDispatcher.PostTask(() =>
                {
                    douYinShareCallback.OnFail(shareResult);
                });
            }

            public void onSuc(AndroidJavaObject shareResultObj)
            {
                if (douYinShareCallback == null)
                {
                    return;
                }
                LGDouYinShareResult shareResult = new LGDouYinShareResult();
                shareResult.ParseAndroidObj(shareResultObj);
                UnityDispatcher.PostTask(() =>
                {
                    douYinShareCallback.OnSuc(shareResult);
                });
            }

            public void onSaveAlbum(AndroidJavaObject filePathListObj)
            {
                if (douYinShareCallback == null)
                {
                    return;
                }
                UnityDispatcher.PostTask(() =>
                {
                    // Unlike onFail and onSuc, this converts the Java list inside the posted task.
                    // The list is therefore read when the task runs, not during the proxy call.
                    douYinShareCallback.OnSaveAlbum(ConvertListObj2List(filePathListObj));
                });
            }
        }

        /// <summary>
        /// Follows the same pattern as the share proxy, for the screen recording callback
        /// interface. Both outcomes deliver an LGScreenRecordResult whose RecordFilePath comes from
        /// the Java object.
        /// </summary>
        sealed class ScreenRecordCallback : AndroidJavaProxy
        {
            private readonly ILGScreenRecordCallback screenRecordCallback;
            public ScreenRecordCallback(ILGScreenRecordCallback screenRecordCallback) : base(
                "com.ss.union.sdk.videoshare.callback.LGScreenRecordCallback")
            {
                this.screenRecordCallback = screenRecordCallback;
            }

            public void onFail(AndroidJavaObject shareResultObj)
            {
                if (screenRecordCallback == null)
                {
                    return;
                }
                LGScreenRecordResult recordResult = new LGScreenRecordResult();
                recordResult.ParseAndroidObj(shareResultObj);
                UnityDispatcher.PostTask(() =>
                {
                    screenRecordCallback.OnFail(recordResult);
                });
            }

            public void onSuc(AndroidJavaObject shareResultObj)
            {
                if (screenRecordCallback == null)
                {
                    return;
                }
                LGScreenRecordResult recordResult = new LGScreenRecordResult();
                recordResult.ParseAndroidObj(shareResultObj);
                UnityDispatcher.PostTask(() =>
                {
                    screenRecordCallback.OnSuc(recordResult);
                });
            }
        }

        /// <summary>
        /// Copies a Java list of strings by calling size and then get(i) for each index. For
        /// example, a Java list of two file paths becomes a two-element List&lt;string&gt; in the
        /// same order.
        /// </summary>
        private static List<string> ConvertListObj2List(AndroidJavaObject javaObject)
        {
            List<string> stringList = new List<string>();
            // Null input returns null, not the empty list allocated above, so OnSaveAlbum can
            // receive null.
            if (javaObject == null)
            {
                return null;
            }
            int size = javaObject.Call<int>("size");
            for (int i = 0; i < size; i++)
            {
                stringList.Add(javaObject.Call<string>("get", new object[] { i }));
            }
            return stringList;
        }
     
        /// <summary>
        /// Proxy for the editor share interface. Besides success and failure, it forwards
        /// onEditingProgress, and its results carry the edited video path and the StayInDouYin
        /// flag.
        /// </summary>
        sealed class AIVideoEditorShareCallback : AndroidJavaProxy
        {
            private readonly ILGAIVideoEditorShareCallback videoEditorShareCallback;
            public AIVideoEditorShareCallback(ILGAIVideoEditorShareCallback callback): base(
                "com.ss.union.sdk.videoshare.callback.LGAIVideoEditorShareCallback")
            {
                this.videoEditorShareCallback = callback;
            }

            public void onFail(AndroidJavaObject editorShareResultObj)
            {
                if (videoEditorShareCallback == null)
                {
                    return;
                }
                LGAIVideoEditorShareResult editorShareResult = new LGAIVideoEditorShareResult();
                editorShareResult.ParseAndroidObj(editorShareResultObj);
                UnityDispatcher.PostTask(() =>
                {
                    videoEditorShareCallback.OnFail(editorShareResult);
                });
            }

            public void onSuc(AndroidJavaObject editorShareResultObj)
            {
                if (videoEditorShareCallback == null)
                {
                    return;
                }
                LGAIVideoEditorShareResult editorShareResult = new LGAIVideoEditorShareResult();
                editorShareResult.ParseAndroidObj(editorShareResultObj);
                UnityDispatcher.PostTask(() =>
                {
                    videoEditorShareCallback.OnSuc(editorShareResult);
                });
            }

            /// <summary>
            /// The progress value is posted unchanged; no range is checked here.
            /// </summary>
            public void onEditingProgress(int progress)
            {
                if (videoEditorShareCallback == null)
                {
                    return;
                }
                UnityDispatcher.PostTask(() =>
                {
                    videoEditorShareCallback.OnEditingProgress(progress);
                });
            }
        }
        #endregion
     
    }
}
