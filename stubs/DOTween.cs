// Replacement for DOTween (DG.Tweening), written from its callers here: the tweens they start, run
// every frame by Time.deltaTime from one driver object; a tween ends when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutCirc, InOutSine }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool started, isFrom;
        internal Action setUp;
        internal Action<float> apply;

        public Tween SetDelay(float seconds) { delay = seconds; return this; }
        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }

        /// <summary>Jumps to the given value now and runs back to the value the target had.</summary>
        public Tween From(bool isRelative = false)
        {
            isFrom = true;
            setUp();
            started = true;
            apply(0);
            return this;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutSine: return (float)(1 - Math.Cos(Math.PI * t)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!started) { setUp(); started = true; }
            float t = duration <= 0 ? 1 : (elapsed - delay) / duration;
            int cycle = (int)t;
            bool done = loops >= 0 && cycle >= Math.Max(loops, 1);
            float part = done ? 1 : t - cycle;
            if (loopType == LoopType.Yoyo && (done ? Math.Max(loops, 1) - 1 : cycle) % 2 == 1) part = 1 - part;
            apply(Eased(part));
            return done;
        }

        internal static Tween Make<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            var tween = new Tween { target = target, duration = duration };
            T a = end, b = end;
            tween.setUp = () =>
            {
                T current = get();
                if (tween.isFrom) { a = end; b = current; }
                else { a = current; b = end; }
            };
            tween.apply = t => set(lerp(a, b, t));
            TweenDriver.Add(tween);
            return tween;
        }
    }

    /// <summary>The one object whose Update runs every tween.</summary>
    public class TweenDriver : MonoBehaviour
    {
        static TweenDriver driver;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!driver) driver = new GameObject("[DOTween]").AddComponent<TweenDriver>();
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                var target = tween.target as UnityEngine.Object;
                if (!tweens.Contains(tween)) continue;
                if (!target || tween.Advance(Time.deltaTime)) tweens.Remove(tween);
            }
        }

        internal static void Kill(object target)
        {
            tweens.RemoveAll(tween => tween.target == target);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

        public static Tween DOMove(this Transform t, Vector3 end, float duration)
        {
            return Tween.Make(t, duration, () => t.position, v => t.position = v, end, Lerp);
        }

        public static Tween DOLocalMoveX(this Transform t, float end, float duration)
        {
            return Tween.Make(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), end, (a, b, k) => a + (b - a) * k);
        }

        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            return Tween.Make(t, duration, () => t.localScale, v => t.localScale = v, end, Lerp);
        }

        /// <summary>Stops the tweens of this transform where they are.</summary>
        public static void DOKill(this Transform t, bool complete = false) { TweenDriver.Kill(t); }

        public static Tween DOBlendableColor(this Material m, Color end, float duration)
        {
            return Tween.Make(m, duration, () => m.color, c => m.color = c, end, Color.Lerp);
        }

        public static Tween DOFade(this Image image, float end, float duration)
        {
            return Tween.Make(image, duration, () => image.color.a, a => image.color = new Color(image.color.r, image.color.g, image.color.b, a), end, (a, b, k) => a + (b - a) * k);
        }

        public static Tween DOFade(this CanvasGroup group, float end, float duration)
        {
            return Tween.Make(group, duration, () => group.alpha, a => group.alpha = a, end, (a, b, k) => a + (b - a) * k);
        }

        /// <summary>Reveals the text over the duration.</summary>
        public static Tween DOText(this Text text, string end, float duration)
        {
            return Tween.Make(text, duration, () => 0f, k => text.text = end.Substring(0, (int)Math.Round(end.Length * k)), 1f, (a, b, k) => k);
        }
    }
}
