// Plain stand-in for the ad/share SDK's share and recording request classes (not a defect): they build the Java-side DTOs.
using System.Collections.Generic;
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// A Douyin share request; GetDouyinDTO builds the Java DTO that LGSDK.douYinShare reads.
    /// </summary>
    public class LGDouyinShareDTO
    {
        public enum Type
        {
            VIDEO = 1
        }

        public class DyMicroAPPInfo
        {
            internal string AppTitle { get; private set; }
            internal string Description { get; private set; }
            internal string AppId { get; private set; }
            internal string AppUrl { get; private set; }

            public void SetAppTitle(string appTitle)
            {
                AppTitle = appTitle;
            }

            public void SetDescription(string description)
            {
                Description = description;
            }

            public void SetAppId(string appId)
            {
                AppId = appId;
            }

            public void SetAppUrl(string appUrl)
            {
                AppUrl = appUrl;
            }
        }

        private Type shareType = Type.VIDEO;
        private readonly List<string> filePaths = new List<string>();
        private string backClass;
        private DyMicroAPPInfo microAppInfo;

        public void SetShareType(Type type)
        {
            shareType = type;
        }

        public void AddFilePath(string filePath)
        {
            filePaths.Add(filePath);
        }

        public void SetBackClass(string className)
        {
            backClass = className;
        }

        public void SetDyMicroAPPInfo(DyMicroAPPInfo info)
        {
            microAppInfo = info;
        }

        public AndroidJavaObject GetDouyinDTO()
        {
            AndroidJavaObject dto = new AndroidJavaObject("com.ss.union.sdk.videoshare.dto.LGDouyinShareDTO");
            dto.Call("setShareType", (int)shareType);
            foreach (string filePath in filePaths)
            {
                dto.Call("addFilePath", filePath);
            }
            dto.Call("setBackClass", backClass);
            if (microAppInfo != null)
            {
                dto.Call("setMicroAppInfo", microAppInfo.AppId, microAppInfo.AppTitle, microAppInfo.Description, microAppInfo.AppUrl);
            }
            return dto;
        }
    }

    /// <summary>
    /// A screen recording request: the operation to send.
    /// </summary>
    public class LGScreenRecordDTO
    {
        public LGScreenRecordOperate Operate { get; set; }
    }

    /// <summary>
    /// A share through the SDK's AI editor of its preset material; nothing to set.
    /// </summary>
    public class LGAIVideoEditorShareDTO
    {
        public AndroidJavaObject GetAndroidJavaObject()
        {
            return new AndroidJavaObject("com.ss.union.sdk.videoshare.dto.LGAIVideoEditorShareDTO");
        }
    }
}
