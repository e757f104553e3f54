/*
 * Extends the base result for three SDK callbacks. The first is a share result with a StayInDouYin
 * flag. The second is a screen recording result that carries the output file path. The third is an
 * editor share result with both the edited video path and the flag. Each class hides the base
 * ParseAndroidObj with its own version, which runs the base parse and then reads its extra values
 * directly as Java fields by name, not through getter methods.
 */
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    #region 视频分享

    /// <summary>
    /// 抖音好友分享结果，继承基类结果
    /// </summary>
    public sealed class LGDouYinShareResult : LGSDKBaseResult
    {
        /// <summary>
        /// 是否跳转进抖音
        /// </summary>
        public bool StayInDouYin { set; get; }

        /// <summary>
        /// android回调解析
        /// </summary>
        /// <param name="androidJavaObject"></param>
        internal void ParseAndroidObj(AndroidJavaObject androidJavaObject)
        {
            // The base parse runs before the null check because it has its own guard. A null
            // object therefore still leaves every property at its default.
            base.ParseAndroidObj(androidJavaObject);
            if (androidJavaObject == null)
            {
                return;
            }
            StayInDouYin = androidJavaObject.Get<bool>("stayInDouYin");
        }
    }

    /// <summary>
    /// 录制视频文件对象
    /// </summary>
    public sealed class LGScreenRecordResult : LGSDKBaseResult
    {
        /// <summary>
        /// 录制视频文件路径
        /// </summary>
        public string RecordFilePath { set; get; }

        /// <summary>
        /// android回调解析
        /// </summary>
        /// <param name="androidJavaObject"></param>
        internal void ParseAndroidObj(AndroidJavaObject androidJavaObject)
        {
            base.ParseAndroidObj(androidJavaObject);
            if (androidJavaObject == null)
            {
                return;
            }
            RecordFilePath = androidJavaObject.Get<string>("recordFilePath");
        }
    }
    #endregion

    #region 预制素材编辑页
    /// <summary>
    /// 预制素材编辑页分享结果（AI）
    /// </summary>
    public sealed class LGAIVideoEditorShareResult : LGSDKBaseResult
    {
        /// <summary>
        /// 素材编辑完成视频路径
        /// </summary>
        public String AiEditedVideoPath { get; set; }

        /// <summary>
        /// 是否跳转进抖音
        /// </summary>
        public Boolean StayInDouYin { get; set; }

        /// <summary>
        /// AndroidObj解析
        /// </summary>
        /// <param name="androidJavaObject"></param>
        internal void ParseAndroidObj(AndroidJavaObject androidJavaObject)
        {
            // Here the null check comes first, so the base parse never sees null. The outcome is
            // the same as in the other two results: on null input all properties keep their
            // defaults.
            if (androidJavaObject == null)
            {
                return;
            }
            base.ParseAndroidObj(androidJavaObject);
            AiEditedVideoPath = androidJavaObject.Get<string>("aiEditedVideoPath");
            StayInDouYin = androidJavaObject.Get<bool>("stayInDouYin");
        }
    }
    #endregion
}
