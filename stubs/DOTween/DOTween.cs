// Stand-in for DOTween (DG.Tweening): tweens that run on the engine stand-in's frames in game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    // goes from the value at its start to its end over its duration, then calls OnComplete
    public class Tween
    {
        internal readonly Func<bool> alive;
        readonly Action begin;
        readonly Action<float> apply;
        internal float duration, elapsed;
        bool begun;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;
        TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            alive = () => target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            DOTween.Play(this);
        }

        public Tween SetEase(Ease e) { ease = e; return this; }
        /// <summary>
        /// A count below 1 plays once here, because Advance uses at least one loop; DOTween loops
        /// forever on -1.
        /// </summary>
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        float Eased(float t) => ease == Ease.Linear ? t : ease == Ease.InQuad ? t * t : t * (2f - t);

        // moves on by dt; true when done
        internal virtual bool Advance(float dt)
        {
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            elapsed += dt;
            float total = duration * Math.Max(loops, 1);
            float time = Math.Min(elapsed, total);
            int loop = duration > 0 ? Math.Min((int)(time / duration), Math.Max(loops, 1) - 1) : 0;
            float t = duration > 0 ? Mathf.Clamp01((time - loop * duration) / duration) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            apply?.Invoke(Eased(t));
            if (elapsed < total) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    // plays what was appended one after another
    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();

        internal Sequence() : base(null, 0f, null, null) { }

        public Sequence Append(Tween t)
        {
            DOTween.playing.Remove(t);
            parts.Add(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            while (parts.Count > 0 && parts[0].Advance(dt))
            {
                dt = parts[0].elapsed - parts[0].duration;
                parts.RemoveAt(0);
            }
            return parts.Count == 0 && base.Advance(0f);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() => new Sequence();

        internal static void Play(Tween t)
        {
            playing.Add(t);
            if (hooked) return;
            hooked = true;
            EngineLoop.update += () =>
            {
                foreach (Tween tween in playing.ToArray())
                {
                    if (!(tween is Sequence) && !tween.alive()) playing.Remove(tween);
                    else if (tween.Advance(Time.deltaTime)) playing.Remove(tween);
                }
            };
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tween(t, duration, () => from = t.localScale, k => t.localScale = Vector3.Lerp(from, endValue, k));
        }

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tween(t, duration, () => from = t.localPosition.y, k => t.localPosition.y = Mathf.Lerp(from, endValue, k));
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tween(t, duration, () => from = t.position, k => t.position = Vector3.Lerp(from, endValue, k));
        }

        public static Tween DOFloat(this Material m, float endValue, string property, float duration)
        {
            float from = 0f;
            return new Tween(m, duration, () => from = m.GetFloat(property), k => m.SetFloat(property, Mathf.Lerp(from, endValue, k)));
        }

        public static Tween DOFade(this Material m, float endValue, float duration)
        {
            float from = 0f;
            return new Tween(m, duration, () => from = m.color.a, k => m.color.a = Mathf.Lerp(from, endValue, k));
        }
    }
}
