// Stand-in for Unity's VideoPlayer and VideoClip: nothing is decoded; preparing takes a frame and playing takes PlaySeconds of game time.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public class VideoClip : Object
    {
        internal VideoClip(string name)
        {
            this.name = name;
        }
    }

    public class VideoPlayer : Behaviour
    {
        // Game time a video plays before loopPointReached.
        public const float PlaySeconds = 3f;

        public delegate void EventHandler(VideoPlayer source);

        [field: NonSerialized] public event EventHandler loopPointReached;
        [field: NonSerialized] public event EventHandler prepareCompleted;

        VideoSource sourceValue;
        VideoClip clipValue;
        string urlValue;
        [NonSerialized] bool preparing;
        [NonSerialized] bool prepared;
        [NonSerialized] bool playing;
        [NonSerialized] bool playWhenPrepared;
        [NonSerialized] int prepareFrame;
        [NonSerialized] float position;
        [NonSerialized] float playFrom;

        // Changing what to play unprepares the player.
        public VideoSource source
        {
            get { return sourceValue; }
            set
            {
                if (sourceValue != value)
                {
                    Stop();
                }
                sourceValue = value;
            }
        }

        public VideoClip clip
        {
            get { return clipValue; }
            set
            {
                if (!ReferenceEquals(clipValue, value))
                {
                    Stop();
                }
                clipValue = value;
            }
        }

        public string url
        {
            get { return urlValue; }
            set
            {
                if (urlValue != value)
                {
                    Stop();
                }
                urlValue = value;
            }
        }

        public ushort controlledAudioTrackCount { get; set; }

        public bool isPlaying
        {
            get { return playing; }
        }

        // No sound is made, so there is nothing to route.
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public bool IsAudioTrackEnabled(ushort trackIndex)
        {
            return true;
        }

        // A clip source needs a clip; a URL source is fetched through the WWW routes and never
        // prepares when that fails. Prepared on the next frame, then prepareCompleted fires.
        public void Prepare()
        {
            if (prepared || preparing)
            {
                return;
            }
            if (sourceValue == VideoSource.VideoClip)
            {
                if (!clipValue)
                {
                    return;
                }
            }
            else
            {
                WWW request = new WWW(urlValue ?? "");
                if (request.error != null)
                {
                    Debug.LogError("VideoPlayer cannot play url " + urlValue + ": " + request.error);
                    return;
                }
            }
            preparing = true;
            prepareFrame = Host.frameCount;
        }

        public void Play()
        {
            if (playing)
            {
                return;
            }
            if (!prepared)
            {
                playWhenPrepared = true;
                Prepare();
                return;
            }
            playing = true;
            playFrom = Time.time - position;
        }

        // Keeps the position.
        public void Pause()
        {
            playWhenPrepared = false;
            if (playing)
            {
                position = Time.time - playFrom;
                playing = false;
            }
        }

        // Resets the position and unprepares.
        public void Stop()
        {
            preparing = false;
            prepared = false;
            playing = false;
            playWhenPrepared = false;
            position = 0f;
        }

        void Update()
        {
            if (preparing && Host.frameCount > prepareFrame)
            {
                preparing = false;
                prepared = true;
                if (playWhenPrepared)
                {
                    playWhenPrepared = false;
                    Play();
                }
                if (prepareCompleted != null)
                {
                    prepareCompleted(this);
                }
            }
            else if (playing && Time.time - playFrom >= PlaySeconds - 1e-4f)
            {
                Stop();
                if (loopPointReached != null)
                {
                    loopPointReached(this);
                }
            }
        }

        void OnDisable()
        {
            Stop();
        }
    }
}
