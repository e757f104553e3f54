// Plain stand-in for the ad/share SDK's config, event log and id callbacks (not a defect): events are printed.
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// The SDK's init settings; Handle is the Java config object handed to LGSDK.init.
    /// </summary>
    public class LightGameConfig
    {
        public AndroidJavaObject Handle { get; private set; }

        private LightGameConfig(AndroidJavaObject handle)
        {
            Handle = handle;
        }

        public class Builder
        {
            private string appId;
            private string appName;
            private string channel;

            public Builder AppID(string appId)
            {
                this.appId = appId;
                return this;
            }

            public Builder AppName(string appName)
            {
                this.appName = appName;
                return this;
            }

            public Builder Channel(string channel)
            {
                this.channel = channel;
                return this;
            }

            public LightGameConfig Build()
            {
                return new LightGameConfig(new AndroidJavaObject("com.ss.union.game.sdk.LGConfig", appId, appName, channel));
            }
        }
    }

    /// <summary>
    /// Event log. Each data-change callback is handed to the Java side as a proxy; the ids the
    /// Java side reports reach the callback on the next frame of the main loop.
    /// </summary>
    public static class LGLogManager
    {
        public static void AddDataChangeCallback(ILGLogDataChangeCallback callback)
        {
            if (callback == null)
            {
                Debug.LogError("ILGLogDataChangeCallback can't be null ");
                return;
            }
            new AndroidJavaClass("com.ss.union.game.sdk.LGSDK").CallStatic("addDataChangeCallback", new DataChangeCallback(callback));
        }

        public static void OnEventV3(string eventName, string paramsJson)
        {
            Debug.Log("LGLogManager.OnEventV3 " + eventName + " " + paramsJson);
        }

        /// <summary>
        /// Receives the Java data-change listener's calls by method name.
        /// </summary>
        private sealed class DataChangeCallback : AndroidJavaProxy
        {
            private readonly ILGLogDataChangeCallback callback;

            public DataChangeCallback(ILGLogDataChangeCallback callback) : base(
                "com.ss.union.game.sdk.common.callback.LGDataChangeCallback")
            {
                this.callback = callback;
            }

            public void onIdLoaded(string did, string iid, string ssid)
            {
                UnityDispatcher.PostTask(() =>
                {
                    callback.OnIdLoaded(did, iid, ssid);
                });
            }
        }
    }

    public static class LGGameReportHelper
    {
        public static void OnEventLogin(string loginType, bool isSuccess)
        {
            Debug.Log("LGGameReportHelper.OnEventLogin " + loginType + " " + isSuccess);
        }
    }
}
