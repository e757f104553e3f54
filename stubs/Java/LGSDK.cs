// Plain stand-in for the ad/share SDK's Java side (not a defect): what LightGameSDK.cs reaches through AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using com.ss.union.sdk.videoshare.dto;
using com.ss.union.sdk.videoshare.dto.enums;
using com.ss.union.sdk.videoshare.result;

namespace com.ss.union.game.sdk
{
    public class LGSDK
    {
        /// <summary>The host's setting: false makes every ad load fail. Back to true on a fresh start.</summary>
        public static bool AdFill = true;

        /// <summary>For tests: false has the player close each reward ad early, unverified. Back to true on a fresh start.</summary>
        public static bool AdWatchedToEnd = true;

        /// <summary>Whether the float window is up (create/destroy).</summary>
        public static bool FloatWindowShown { get; private set; }

        private enum RecordState
        {
            Idle,
            Recording,
            Paused
        }

        private static readonly LGAdManager adManager = new LGAdManager();
        private static readonly List<AndroidJavaProxy> dataChangeListeners = new List<AndroidJavaProxy>();
        private static LGConfig config;
        private static string did;
        private static string iid;
        private static string ssid;
        private static RecordState recordState;
        private static int recordCount;

        static LGSDK()
        {
            Host.Restarted += Reset;
        }

        private static void Reset()
        {
            AdFill = true;
            AdWatchedToEnd = true;
            FloatWindowShown = false;
            dataChangeListeners.Clear();
            config = null;
            did = null;
            iid = null;
            ssid = null;
            recordState = RecordState.Idle;
            recordCount = 0;
        }

        /// <summary>Makes this run's ids and reports them to every data-change listener.</summary>
        public static void init(android.content.Context context, LGConfig gameConfig)
        {
            config = gameConfig;
            Debug.Log("LGSDK init appId:" + gameConfig.appId + " appName:" + gameConfig.appName + " channel:" + gameConfig.channel);
            if (ssid == null)
            {
                System.Random random = new System.Random();
                did = random.NextInt64(1000000000000000L, 10000000000000000L).ToString();
                iid = random.NextInt64(1000000000000000L, 10000000000000000L).ToString();
                ssid = Guid.NewGuid().ToString();
            }
            foreach (AndroidJavaProxy listener in dataChangeListeners.ToArray())
            {
                ReportIds(listener);
            }
        }

        /// <summary>A listener added after init hears the ids at once.</summary>
        public static void addDataChangeCallback(AndroidJavaProxy listener)
        {
            dataChangeListeners.Add(listener);
            if (config != null)
            {
                ReportIds(listener);
            }
        }

        private static void ReportIds(AndroidJavaProxy listener)
        {
            listener.Invoke("onIdLoaded", new object[] { did, iid, ssid });
        }

        public static void requestPermissionIfNecessary(android.content.Context context)
        {
            Debug.Log("LGSDK requestPermissionIfNecessary: granted");
        }

        public static LGAdManager getAdManager()
        {
            return adManager;
        }

        /// <summary>onSuc when the DTO names files and every one exists, else onFail with errno -3.</summary>
        public static void douYinShare(AndroidJavaProxy callback, LGDouyinShareDTO dto)
        {
            bool usable = dto.filePaths.Count > 0;
            foreach (string filePath in dto.filePaths)
            {
                usable = usable && File.Exists(filePath);
            }
            Debug.Log("LGSDK douYinShare " + string.Join(",", dto.filePaths) + (usable ? ": shared" : ": file not usable"));
            if (usable)
            {
                callback.Invoke("onSuc", new object[] { new LGDouYinShareResult(0, "success") });
            }
            else
            {
                callback.Invoke("onFail", new object[] { new LGDouYinShareResult(-3, "分享视频文件不可用") });
            }
        }

        /// <summary>
        /// START, PAUSE and RESUME answer only on failure; STOP writes the recording file and
        /// answers onSuc with its path.
        /// </summary>
        public static void screenRecordOperate(object activity, LGScreenRecordOperate operate, AndroidJavaProxy callback)
        {
            Debug.Log("LGSDK screenRecordOperate " + operate.name() + " while " + recordState);
            if (operate == LGScreenRecordOperate.START)
            {
                if (recordState != RecordState.Idle)
                {
                    RecordFail(callback, -81, "上次录制未完成，请先停止上次录制");
                    return;
                }
                recordState = RecordState.Recording;
            }
            else if (operate == LGScreenRecordOperate.PAUSE)
            {
                if (recordState != RecordState.Recording)
                {
                    RecordFail(callback, -82, "暂停录制，请先进行录制");
                    return;
                }
                recordState = RecordState.Paused;
            }
            else if (operate == LGScreenRecordOperate.RESUME)
            {
                if (recordState == RecordState.Idle)
                {
                    RecordFail(callback, -82, "请先进行录制");
                    return;
                }
                recordState = RecordState.Recording;
            }
            else if (operate == LGScreenRecordOperate.STOP)
            {
                if (recordState == RecordState.Idle)
                {
                    RecordFail(callback, -82, "请先进行录制");
                    return;
                }
                recordState = RecordState.Idle;
                recordCount++;
                string path = WriteVideo("lg_screen_record_" + recordCount + ".mp4");
                LGScreenRecordResult result = new LGScreenRecordResult(0, "success");
                result.recordFilePath = path;
                callback.Invoke("onSuc", new object[] { result });
            }
        }

        private static void RecordFail(AndroidJavaProxy callback, int errNo, string errMsg)
        {
            callback.Invoke("onFail", new object[] { new LGScreenRecordResult(errNo, errMsg) });
        }

        /// <summary>Writes an empty placeholder video under persistentDataPath and returns its path.</summary>
        private static string WriteVideo(string fileName)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, fileName);
            // The file written here has zero bytes, unlike a real screen recording, where the
            // recorder saves the captured video at the returned path, so anything that opens this
            // path as a video gets an empty file.
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        public static LGScreenRecordResult checkSupScreenReocrd(object activity)
        {
            return new LGScreenRecordResult(0, "success");
        }

        /// <summary>Edits the preset material: progress 100, then onSuc with the edited video's path.</summary>
        public static void aiEditorVideoShare(LGAIVideoEditorShareDTO dto, AndroidJavaProxy callback)
        {
            callback.Invoke("onEditingProgress", new object[] { 100 });
            LGAIVideoEditorShareResult result = new LGAIVideoEditorShareResult(0, "success");
            result.aiEditedVideoPath = WriteVideo("lg_ai_edited.mp4");
            callback.Invoke("onSuc", new object[] { result });
        }

        public static void create(object activity, int x, int y)
        {
            FloatWindowShown = true;
            Debug.Log("LGSDK float window shown at " + x + "," + y);
        }

        public static void destroy()
        {
            FloatWindowShown = false;
            Debug.Log("LGSDK float window destroyed");
        }
    }

    public class LGConfig
    {
        public readonly string appId;
        public readonly string appName;
        public readonly string channel;

        public LGConfig(string appId, string appName, string channel)
        {
            this.appId = appId;
            this.appName = appName;
            this.channel = channel;
        }
    }

    public class LGAdManager
    {
        public bool hasFill()
        {
            return LGSDK.AdFill;
        }

        public bool watchedToEnd()
        {
            return LGSDK.AdWatchedToEnd;
        }
    }
}

namespace com.ss.union.sdk.videoshare.dto
{
    public class LGDouyinShareDTO
    {
        public int shareType;
        public readonly List<string> filePaths = new List<string>();
        public string backClass;
        public string microAppId;
        public string microAppTitle;
        public string microAppDescription;
        public string microAppUrl;

        public void setShareType(int type)
        {
            shareType = type;
        }

        public void addFilePath(string filePath)
        {
            filePaths.Add(filePath);
        }

        public void setBackClass(string className)
        {
            backClass = className;
        }

        public void setMicroAppInfo(string appId, string title, string description, string url)
        {
            microAppId = appId;
            microAppTitle = title;
            microAppDescription = description;
            microAppUrl = url;
        }
    }

    public class LGAIVideoEditorShareDTO
    {
    }
}

namespace com.ss.union.sdk.videoshare.dto.enums
{
    public sealed class LGScreenRecordOperate
    {
        public static readonly LGScreenRecordOperate START = new LGScreenRecordOperate("START");
        public static readonly LGScreenRecordOperate PAUSE = new LGScreenRecordOperate("PAUSE");
        public static readonly LGScreenRecordOperate RESUME = new LGScreenRecordOperate("RESUME");
        public static readonly LGScreenRecordOperate STOP = new LGScreenRecordOperate("STOP");

        private readonly string operateName;

        private LGScreenRecordOperate(string operateName)
        {
            this.operateName = operateName;
        }

        public string name()
        {
            return operateName;
        }
    }
}

namespace com.ss.union.sdk.videoshare.result
{
    public class LGResult
    {
        private readonly int errNo;
        private readonly string errMsg;

        public LGResult(int errNo, string errMsg)
        {
            this.errNo = errNo;
            this.errMsg = errMsg;
        }

        public int getErrNo()
        {
            return errNo;
        }

        public string getErrMsg()
        {
            return errMsg;
        }
    }

    public class LGDouYinShareResult : LGResult
    {
        public bool stayInDouYin;

        public LGDouYinShareResult(int errNo, string errMsg) : base(errNo, errMsg)
        {
        }
    }

    public class LGScreenRecordResult : LGResult
    {
        public string recordFilePath;

        public LGScreenRecordResult(int errNo, string errMsg) : base(errNo, errMsg)
        {
        }
    }

    public class LGAIVideoEditorShareResult : LGResult
    {
        public string aiEditedVideoPath;
        public bool stayInDouYin;

        public LGAIVideoEditorShareResult(int errNo, string errMsg) : base(errNo, errMsg)
        {
        }
    }
}
