// Replacement for DOTween: tween settings/controls and the DO* shortcut extensions.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTweenExtensions
    {
        static T S<T>(T t, Action<T> a) where T : Tween { if (t != null) a(t); return t; }
        public static T SetEase<T>(this T t, Ease e) where T : Tween => S(t, x => x.ease = e);
        /// <summary>
        /// Takes effect even on a tween that is already running, whereas DOTween ignores SetLoops
        /// once the tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType type = LoopType.Restart) where T : Tween
            => S(t, x => { x.loops = loops == 0 ? 1 : loops; x.loopType = type; });
        public static T SetDelay<T>(this T t, float delay) where T : Tween => S(t, x => x.delay = delay);
        public static T SetSpeedBased<T>(this T t) where T : Tween => S(t, x => x.speed = true);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => S(t, x => x.onComplete = action);
        public static T Play<T>(this T t) where T : Tween => S(t, x => x.paused = false);
        public static T Pause<T>(this T t) where T : Tween => S(t, x => x.paused = true);
        /// <summary>
        /// DOTween's optional complete argument is absent here, so the tween is only flagged dead
        /// and stops where it is without its completion callback.
        /// </summary>
        public static void Kill(this Tween t) => S(t, x => x.dead = true);
        /// <summary>
        /// Returns a CustomYieldInstruction that is polled each frame until the tween is dead,
        /// whereas DOTween hands back a YieldInstruction from a coroutine.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new Wait(t);
        /// <summary>
        /// Unlike DOTween's DOKill, there is no complete argument, so matched tweens always stop
        /// where they are.
        /// </summary>
        public static void DOKill(this Object o) => DOTween.Each(o, t => t.dead = true);
        public static void DOComplete(this Object o) => DOTween.Each(o, t => t.Finish());

        sealed class Wait : CustomYieldInstruction
        {
            readonly Tween t;
            internal Wait(Tween t) => this.t = t;
            public override bool keepWaiting => !t.dead;
        }

        // init runs when the tween begins: it reads the start value and returns (setter of progress x, distance).
        static Tweener Mk(Object o, float d, Func<(Action<float>, float)> init)
            => DOTween.Add(new Tweener { target = o, dur = d, init = init });
        static Tweener V(Object o, float d, Func<Vector3> g, Action<Vector3> s, Func<Vector3, Vector3> e) => Mk(o, d, () =>
        {
            Vector3 a = g(), b = e(a);
            return (x => s(x == 1 ? b : a + (b - a) * x), (b - a).magnitude);
        });
        static Tweener F(Object o, float d, Func<float> g, Action<float> s, float b) => Mk(o, d, () =>
        {
            float a = g();
            return (x => s(x == 1 ? b : L(a, b, x)), MathF.Abs(b - a));
        });
        static float L(float a, float b, float x) => a + (b - a) * x;
        static Tweener Axis(Transform t, float d, bool local, int i, float e) => F(t, d, () => (local ? t.localPosition : t.position)[i], v =>
        {
            var p = local ? t.localPosition : t.position;
            p = i == 0 ? new Vector3(v, p.y, p.z) : new Vector3(p.x, v, p.z);
            if (local) t.localPosition = p; else t.position = p;
        }, e);

        public static Tweener DOMove(this Transform t, Vector3 e, float d) => V(t, d, () => t.position, v => t.position = v, _ => e);
        public static Tweener DOMoveY(this Transform t, float e, float d) => Axis(t, d, false, 1, e);
        public static Tweener DOLocalMoveX(this Transform t, float e, float d) => Axis(t, d, true, 0, e);
        public static Tweener DOLocalMoveY(this Transform t, float e, float d) => Axis(t, d, true, 1, e);
        public static Tweener DOScale(this Transform t, Vector3 e, float d) => V(t, d, () => t.localScale, v => t.localScale = v, _ => e);
        public static Tweener DOScale(this Transform t, float e, float d) => t.DOScale(new Vector3(e, e, e), d);
        public static Tweener DORotate(this Transform t, Vector3 e, float d, RotateMode m = RotateMode.Fast) => Rot(t, e, d, m, false);
        public static Tweener DOLocalRotate(this Transform t, Vector3 e, float d, RotateMode m = RotateMode.Fast) => Rot(t, e, d, m, true);

        static Tweener Rot(Transform t, Vector3 e, float d, RotateMode m, bool local) => m == RotateMode.LocalAxisAdd
            ? Mk(t, d, () => { var q = t.localRotation; return (x => t.localRotation = q * Quaternion.Euler(e * x), e.magnitude); })
            : V(t, d, () => local ? t.localEulerAngles : t.eulerAngles, v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; },
                a => m == RotateMode.Fast ? a + new Vector3(Near(a.x, e.x), Near(a.y, e.y), Near(a.z, e.z)) : e);
        static float Near(float a, float b) { float d = (b - a) % 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1)
            => Punch(t, d, () => t.localPosition, v => t.localPosition = v, punch, vibrato, elasticity);
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1)
            => Punch(t, d, () => t.localScale, v => t.localScale = v, punch, vibrato, elasticity);

        // Decaying sine around the start, vibrato swings per second (at least 2); swings back past the
        // start are scaled by elasticity.
        static Tweener Punch(Transform t, float d, Func<Vector3> g, Action<Vector3> s, Vector3 p, int vib, float el) => Mk(t, d, () =>
        {
            var a = g();
            int n = Math.Max(2, (int)(vib * d));
            return (x =>
            {
                float w = MathF.Sin(x * MathF.PI * n) * (1 - x);
                s(x == 1 ? a : a + p * (w < 0 ? w * el : w));
            }, p.magnitude);
        });

        // Catmull-Rom through the current position and the given points; segments get time by length.
        public static Tweener DOPath(this Transform t, Vector3[] path, float d, PathType type, PathMode mode, int resolution = 10) => Mk(t, d, () =>
        {
            var p = new List<Vector3> { t.position };
            p.AddRange(path);
            int n = p.Count - 1, r = Math.Max(resolution, 1);
            var len = new float[n];
            float total = 0;
            Func<int, float, Vector3> at = (i, u) =>
            {
                Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], e = p[Math.Min(i + 2, n)];
                return (2 * b + (c - a) * u + (2 * a - 5 * b + 4 * c - e) * (u * u) + (3 * b - a - 3 * c + e) * (u * u * u)) * .5f;
            };
            for (int i = 0; i < n; total += len[i++])
                for (int k = 0; k < r; k++) len[i] += (at(i, (k + 1f) / r) - at(i, (float)k / r)).magnitude;
            return (x =>
            {
                int i = 0;
                float s = Math.Clamp(x, 0, 1) * total;
                while (i < n - 1 && s > len[i]) s -= len[i++];
                t.position = x >= 1 || n == 0 ? p[n] : at(i, len[i] > 0 ? s / len[i] : 1);
            }, total);
        });

        public static Tweener DOAnchorPosX(this RectTransform r, float e, float d)
            => F(r, d, () => r.anchoredPosition.x, x => r.anchoredPosition = new Vector2(x, r.anchoredPosition.y), e);
        public static Tweener DOFade(this Material m, float e, float d) => F(m, d, () => m.color.a, a => { var c = m.color; c.a = a; m.color = c; }, e);
        public static Tweener DOFillAmount(this Image i, float e, float d) => F(i, d, () => i.fillAmount, v => i.fillAmount = v, e);
        public static Tweener DOColor(this Graphic g, Color e, float d) => Mk(g, d, () =>
        {
            var a = g.color;
            float r = e.r - a.r, gr = e.g - a.g, b = e.b - a.b, al = e.a - a.a;
            return (x => g.color = x == 1 ? e : new Color(L(a.r, e.r, x), L(a.g, e.g, x), L(a.b, e.b, x), L(a.a, e.a, x)), MathF.Sqrt(r * r + gr * gr + b * b + al * al));
        });
    }
}
