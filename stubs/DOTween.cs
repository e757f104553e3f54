// Stand-in for DOTween (DG.Tweening): the tweens, eases and sequences the scripts use, run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist here. DOTween's own Ease enum has many more (Linear and the Sine,
    /// Cubic, Expo and Elastic families, among others), so a script that names any of those will
    /// not build against this stub.
    /// </summary>
    public enum Ease
    {
        InQuad,
        OutQuad,
        OutBack,
        OutBounce
    }

    public class Tween
    {
        // Game-clock slack, so a tween that ends on a frame boundary ends on that frame.
        internal const float Epsilon = 1e-4f;

        public TweenCallback onComplete;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.Object target;
        internal float startTime;
        internal bool killed;
        internal Action begin;
        internal Action<float> apply;
        bool begun;
        bool completed;

        /// <summary>
        /// This returns the base Tween. DOTween's SetDelay, SetEase and OnComplete are generic
        /// extensions that return the caller's own type. Here a chain such as
        /// DOTween.Sequence().SetDelay(1f) is typed Tween, so Append cannot follow it without a
        /// cast.
        /// </summary>
        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Delay plus playing time.
        internal virtual float Length
        {
            get { return delay + duration; }
        }

        // Brings the tween to game time `now`; true once it is over (completed, or dropped).
        internal virtual bool Advance(float now)
        {
            if (target == null)
            {
                killed = true;
                return true;
            }
            float t = now - startTime - delay;
            if (t < -Epsilon)
            {
                return false;
            }
            if (!begun)
            {
                begun = true;
                begin();
            }
            if (t < duration - Epsilon)
            {
                apply(Evaluate(ease, Math.Max(0f, t) / duration));
                return false;
            }
            apply(1f);
            Complete();
            return true;
        }

        internal void Complete()
        {
            if (completed)
            {
                return;
            }
            completed = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return k * k;
                case Ease.OutBack:
                {
                    const float s = 1.70158f;
                    float u = k - 1f;
                    return u * u * ((s + 1f) * u + s) + 1f;
                }
                case Ease.OutBounce:
                    if (k < 1f / 2.75f)
                    {
                        return 7.5625f * k * k;
                    }
                    if (k < 2f / 2.75f)
                    {
                        k -= 1.5f / 2.75f;
                        return 7.5625f * k * k + 0.75f;
                    }
                    if (k < 2.5f / 2.75f)
                    {
                        k -= 2.25f / 2.75f;
                        return 7.5625f * k * k + 0.9375f;
                    }
                    k -= 2.625f / 2.75f;
                    return 7.5625f * k * k + 0.984375f;
                default:
                    return k * (2f - k);
            }
        }
    }

    // Plays its tweens one after another; each one's delay counts from the end of the one before.
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween tween)
        {
            DOTween.Unregister(tween);
            items.Add(tween);
            return this;
        }

        internal override float Length
        {
            get
            {
                float sum = delay;
                foreach (Tween t in items)
                {
                    sum += t.Length;
                }
                return sum;
            }
        }

        /// <summary>
        /// The sequence's own ease and duration are never read while its items play, so SetEase on
        /// a sequence does nothing in this stub. DOTween eases the whole sequence timeline.
        /// </summary>
        internal override bool Advance(float now)
        {
            while (index < items.Count)
            {
                Tween t = items[index];
                t.startTime = index == 0 ? startTime + delay : items[index - 1].startTime + items[index - 1].Length;
                if (!t.Advance(now))
                {
                    return false;
                }
                if (t.killed || killed)
                {
                    killed = true;
                    return true;
                }
                index++;
            }
            Complete();
            return true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // Kills every tween without calling back.
        public static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.killed = true;
            }
            tweens.Clear();
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                // First use, or the runner went with a fresh start: the old tweens go with it.
                Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tween.startTime = Time.time;
            tweens.Add(tween);
            return tween;
        }

        internal static void Unregister(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Tick()
        {
            float now = Time.time;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && t.Advance(now))
                {
                    tweens.Remove(t);
                }
            }
        }

        internal class Runner : MonoBehaviour
        {
            void Update()
            {
                Tick();
            }
        }
    }

    public static class TweenExtensions
    {
        public static Tween DOLocalMoveX(this Transform tr, float to, float duration, bool snapping = false)
        {
            return Make(tr, duration, () => tr.localPosition.x, v =>
            {
                Vector3 p = tr.localPosition;
                tr.localPosition = new Vector3(snapping ? (float)Math.Round(v) : v, p.y, p.z);
            }, to, Lerp);
        }

        public static Tween DOLocalMoveY(this Transform tr, float to, float duration)
        {
            return Make(tr, duration, () => tr.localPosition.y, v =>
            {
                Vector3 p = tr.localPosition;
                tr.localPosition = new Vector3(p.x, v, p.z);
            }, to, Lerp);
        }

        public static Tween DOLocalMove(this Transform tr, Vector3 to, float duration)
        {
            return Make(tr, duration, () => tr.localPosition, v => tr.localPosition = v, to, Lerp);
        }

        public static Tween DOMove(this Transform tr, Vector3 to, float duration)
        {
            return Make(tr, duration, () => tr.position, v => tr.position = v, to, Lerp);
        }

        public static Tween DOScale(this Transform tr, Vector3 to, float duration)
        {
            return Make(tr, duration, () => tr.localScale, v => tr.localScale = v, to, Lerp);
        }

        public static Tween DOScaleX(this Transform tr, float to, float duration)
        {
            return Make(tr, duration, () => tr.localScale.x, v =>
            {
                Vector3 s = tr.localScale;
                tr.localScale = new Vector3(v, s.y, s.z);
            }, to, Lerp);
        }

        public static Tween DOScaleY(this Transform tr, float to, float duration)
        {
            return Make(tr, duration, () => tr.localScale.y, v =>
            {
                Vector3 s = tr.localScale;
                tr.localScale = new Vector3(s.x, v, s.z);
            }, to, Lerp);
        }

        // Turns each axis the short way round.
        public static Tween DOLocalRotate(this Transform tr, Vector3 to, float duration)
        {
            return Make(tr, duration, () => tr.localEulerAngles, v => tr.localEulerAngles = v, to, (a, b, k) =>
                new Vector3(a.x + Turn(a.x, b.x) * k, a.y + Turn(a.y, b.y) * k, a.z + Turn(a.z, b.z) * k));
        }

        public static Tween DOColor(this Text text, Color to, float duration)
        {
            return Make(text, duration, () => text.color, v => text.color = v, to, Lerp);
        }

        public static Tween DOColor(this Image image, Color to, float duration)
        {
            return Make(image, duration, () => image.color, v => image.color = v, to, Lerp);
        }

        public static Tween DOFillAmount(this Image image, float to, float duration)
        {
            return Make(image, duration, () => image.fillAmount, v => image.fillAmount = v, to, Lerp);
        }

        // The start value is read when the tween begins (after its delay); at k == 1 the end value is set as given.
        static Tween Make<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, T to, Func<T, T, float, T> lerp)
        {
            Tween tween = new Tween();
            T from = default(T);
            tween.target = target;
            tween.duration = duration;
            tween.begin = () => from = get();
            tween.apply = k => set(k == 1f ? to : lerp(from, to, k));
            return DOTween.Register(tween);
        }

        static float Lerp(float a, float b, float k)
        {
            return a + (b - a) * k;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        }

        static Color Lerp(Color a, Color b, float k)
        {
            return new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
