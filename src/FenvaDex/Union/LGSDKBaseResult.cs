/*
 * Holds the status code and message that every SDK result type shares. The values are read from a
 * Java result object through its getErrNo and getErrMsg methods. Derived results run this parse
 * before they read their own fields.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// 回调结果基类
    /// </summary>
    public class LGSDKBaseResult
    {
        /// <summary>
        /// 具体码
        /// </summary>
        public int Errno { set; get; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg { set; get; }

        /// <summary>
        /// AndroidObj解析
        /// </summary>
        /// <param name="androidJavaObject"></param>
        internal void ParseAndroidObj(AndroidJavaObject androidJavaObject)
        {
            // A null Java object leaves Errno at 0 and ErrMsg at null.
            if (androidJavaObject == null)
            {
                return;
            }
            Errno = androidJavaObject.Call<int>("getErrNo");
            ErrMsg = androidJavaObject.Call<string>("getErrMsg");
        }
    }
}
