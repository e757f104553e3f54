// Plain stand-in for the ad/share SDK's Android host objects (not a defect): Unity's player activity as the Java side sees it.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        private readonly android.content.Context applicationContext = new android.content.Context();

        /// <summary>The game has one thread here: the runnable runs at once.</summary>
        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            runnable();
        }

        public android.content.Context getApplicationContext()
        {
            return applicationContext;
        }

        public android.content.ComponentName getComponentName()
        {
            return new android.content.ComponentName("com.unity3d.player.UnityPlayerActivity");
        }
    }
}

namespace android.content
{
    public class Context
    {
    }

    public class ComponentName
    {
        private readonly string className;

        public ComponentName(string className)
        {
            this.className = className;
        }

        public string getClassName()
        {
            return className;
        }
    }
}
