// Plain stand-in for the ad/share SDK's ad classes (not a defect): ads load on the next frame and play for 3 s of game time.
using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// Loads ads. The answer comes on the next frame: a loaded ad, or OnError when the host has
    /// switched fill off (read from the Java ad manager's hasFill()).
    /// </summary>
    public class LGAdManager
    {
        internal const int NoFillCode = 20001;
        internal const string NoFillMessage = "no ad fill";
        internal const float PlaySeconds = 3f;

        private readonly AndroidJavaObject javaAdManager;

        public LGAdManager(AndroidJavaObject javaAdManager)
        {
            this.javaAdManager = javaAdManager;
        }

        public void LoadRewardVideoAd(LGRewardVideoAdDTO dto, ILGRewardVideoAdCallback callback)
        {
            if (dto == null || callback == null)
            {
                Debug.LogError("LGRewardVideoAdDTO or ILGRewardVideoAdCallback can't be null ");
                return;
            }
            UnityDispatcher.PostTask(() =>
            {
                if (HasFill())
                {
                    callback.OnRewardVideoAdLoad(new LGRewardVideoAd(dto, javaAdManager));
                }
                else
                {
                    callback.OnError(NoFillCode, NoFillMessage);
                }
            });
        }

        public void LoadFullScreenVideoAd(LGFullScreenVideoAdDTO dto, ILGFullScreenVideoAdCallback callback)
        {
            if (dto == null || callback == null)
            {
                Debug.LogError("LGFullScreenVideoAdDTO or ILGFullScreenVideoAdCallback can't be null ");
                return;
            }
            UnityDispatcher.PostTask(() =>
            {
                if (HasFill())
                {
                    callback.OnFullScreenVideoAdLoad(new LGFullScreenVideoAd());
                }
                else
                {
                    callback.OnError(NoFillCode, NoFillMessage);
                }
            });
        }

        private bool HasFill()
        {
            return javaAdManager != null && javaAdManager.Call<bool>("hasFill");
        }
    }

    /// <summary>
    /// A loaded reward ad. Shown once: OnAdShow at once, then after 3 s OnVideoComplete,
    /// OnRewardVerify(true, the DTO's amount and name) and OnAdClose; or OnAdClose alone when the
    /// host has the player close it early (the Java ad manager's watchedToEnd()).
    /// </summary>
    public class LGRewardVideoAd
    {
        private readonly LGRewardVideoAdDTO dto;
        private readonly AndroidJavaObject javaAdManager;
        private ILGRewardAdInteractionCallback interactionCallback;
        private ILGAppDownloadCallback downloadCallback;
        private bool shown;

        internal LGRewardVideoAd(LGRewardVideoAdDTO dto, AndroidJavaObject javaAdManager)
        {
            this.dto = dto;
            this.javaAdManager = javaAdManager;
        }

        public void SetInteractionCallback(ILGRewardAdInteractionCallback callback)
        {
            interactionCallback = callback;
        }

        public void SetDownloadCallback(ILGAppDownloadCallback callback)
        {
            // Kept only: the stand-in's ads download no app.
            downloadCallback = callback;
        }

        public void ShowRewardVideoAd()
        {
            if (shown)
            {
                Debug.LogError("LGRewardVideoAd: this ad was already shown");
                return;
            }
            shown = true;
            ILGRewardAdInteractionCallback callback = interactionCallback;
            if (callback == null)
            {
                return;
            }
            callback.OnAdShow();
            UnityDispatcher.PostTask(() =>
            {
                if (javaAdManager.Call<bool>("watchedToEnd"))
                {
                    callback.OnVideoComplete();
                    callback.OnRewardVerify(true, dto.RewardAmount, dto.RewardName);
                }
                callback.OnAdClose();
            }, LGAdManager.PlaySeconds);
        }
    }

    /// <summary>
    /// A loaded full-screen ad. Shown once: OnAdShow at once, then after 3 s OnVideoComplete and
    /// OnAdClose.
    /// </summary>
    public class LGFullScreenVideoAd
    {
        private ILGFullScreenVideoAdInteractionCallback interactionCallback;
        private ILGAppDownloadCallback downloadCallback;
        private bool shown;

        internal LGFullScreenVideoAd()
        {
        }

        public void SetInteractionCallback(ILGFullScreenVideoAdInteractionCallback callback)
        {
            interactionCallback = callback;
        }

        public void SetDownloadCallback(ILGAppDownloadCallback callback)
        {
            downloadCallback = callback;
        }

        public LGAdInteractionType GetInteractionType()
        {
            // This is a fixed value in this stub, whatever the ad; the SDK's loaded ads report
            // their own interaction type.
            return LGAdInteractionType.LANDING_PAGE;
        }

        public void ShowFullScreenVideoAd()
        {
            if (shown)
            {
                Debug.LogError("LGFullScreenVideoAd: this ad was already shown");
                return;
            }
            shown = true;
            ILGFullScreenVideoAdInteractionCallback callback = interactionCallback;
            if (callback == null)
            {
                return;
            }
            callback.OnAdShow();
            UnityDispatcher.PostTask(() =>
            {
                callback.OnVideoComplete();
                callback.OnAdClose();
            }, LGAdManager.PlaySeconds);
        }
    }

    /// <summary>
    /// A native ad: named by the wrapper's native banner callback; the scripts load none.
    /// </summary>
    public class LGNativeAd
    {
    }

    public class LGBaseConfigAdDTO
    {
        public class ExpectedImageSize
        {
            internal readonly int Width;
            internal readonly int Height;

            public ExpectedImageSize(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }

        public enum OrientationType
        {
            VERTICAL = 1
        }

        internal string CodeID { get; private set; }
        internal ExpectedImageSize ImageSize { get; private set; }

        public void SetCodeID(string codeID)
        {
            CodeID = codeID;
        }

        public void SetExpectedImageSize(ExpectedImageSize size)
        {
            ImageSize = size;
        }
    }

    public class LGRewardVideoAdDTO : LGBaseConfigAdDTO
    {
        internal string UserID { get; private set; }
        internal string RewardName { get; private set; }
        internal int RewardAmount { get; private set; }
        internal string Extra { get; private set; }
        internal OrientationType Orientation { get; private set; }

        public void SetUserID(string userID)
        {
            UserID = userID;
        }

        public void SetRewardName(string rewardName)
        {
            RewardName = rewardName;
        }

        public void SetRewardAmount(int rewardAmount)
        {
            RewardAmount = rewardAmount;
        }

        public void SetExtra(string extra)
        {
            Extra = extra;
        }

        public void SetVideoPlayOrientation(OrientationType orientation)
        {
            Orientation = orientation;
        }
    }

    public class LGFullScreenVideoAdDTO : LGBaseConfigAdDTO
    {
        internal int Orientation { get; private set; }

        public void SetVideoPlayOrientation(int orientation)
        {
            Orientation = orientation;
        }
    }
}
