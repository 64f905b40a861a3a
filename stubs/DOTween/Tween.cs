// Replacement for DOTween: tween, tweener, sequence, enums and the per-frame tween runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Only seven eases exist here, and their numbers differ from DOTween's Ease, which starts with
    /// Unset and Linear, so integer casts do not carry over.
    /// </summary>
    public enum Ease { OutQuad, Linear, InOutQuad, InOutCubic, OutBounce, OutSine, OutCirc }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween's WorldAxisAdd is missing here, so LocalAxisAdd has a different number than in
    /// DOTween.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    /// <summary>
    /// Only Catmull-Rom exists here, while DOTween also offers linear paths.
    /// </summary>
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Object target;
        internal float dur, delay, time, at;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease;
        internal bool speed, paused, started, dead;
        internal TweenCallback onComplete;
        internal Sequence owner;
        internal abstract void Begin();
        internal abstract void Set(float x);
        internal virtual bool Gone => target is Object o && o == null;

        void Go() { if (!started) { started = true; Begin(); } }

        // raw: 0..1 progress within the current loop.
        internal void Seek(float raw)
        {
            Go();
            float p = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - raw : raw;
            Set((loopType == LoopType.Incremental ? loop : 0) + (p >= 1 ? 1 : p <= 0 ? 0 : Curve(p)));
        }

        float Curve(float t)
        {
            float u = 1 - t, n = 7.5625f, d = 2.75f;
            return ease switch
            {
                Ease.Linear => t,
                Ease.InOutQuad => t < .5f ? 2 * t * t : 1 - 2 * u * u,
                Ease.InOutCubic => t < .5f ? 4 * t * t * t : 1 - 4 * u * u * u,
                Ease.OutSine => MathF.Sin(t * MathF.PI / 2),
                Ease.OutCirc => MathF.Sqrt(1 - u * u),
                Ease.OutBounce => t < 1 / d ? n * t * t : t < 2 / d ? n * (t -= 1.5f / d) * t + .75f
                    : t < 2.5f / d ? n * (t -= 2.25f / d) * t + .9375f : n * (t -= 2.625f / d) * t + .984375f,
                _ => 1 - u * u
            };
        }

        internal void Step(float dt)
        {
            if (dead || paused) return;
            if (Gone) { dead = true; return; }
            if ((delay -= dt) > 0) return;
            Go();
            time -= delay;
            delay = 0;
            while (time >= dur)
            {
                if (dur <= 0 || loops > 0 && loop >= loops - 1) { Finish(); return; }
                time -= dur;
                loop++;
            }
            Seek(time / dur);
        }

        internal void Finish()
        {
            Seek(1);
            dead = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Func<(Action<float>, float)> init;
        Action<float> set;
        internal override void Begin()
        {
            float d;
            (set, d) = init();
            if (speed) dur = d > 0 ? d / dur : 0;
        }
        internal override void Set(float x) => set(x);
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> kids = new List<Tween>();
        internal Sequence() => ease = Ease.Linear;
        internal override bool Gone => kids.Exists(k => k.Gone);
        internal override void Begin() { }

        public Sequence Append(Tween t)
        {
            t.owner = this;
            t.at = dur + t.delay;
            dur = t.at + t.dur;
            kids.Add(t);
            return this;
        }

        internal override void Set(float x)
        {
            float now = x * dur;
            for (int i = kids.Count; i-- > 0;)
                if (now < kids[i].at && kids[i].started) kids[i].Seek(0);
            foreach (var k in kids)
                if (now >= k.at) k.Seek(k.dur > 0 ? (now - k.at) / k.dur : 1);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> all = new List<Tween>();
        static Core.DOTweenComponent host;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (host == null)
            {
                all.Clear();
                var g = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(g);
                host = g.AddComponent<Core.DOTweenComponent>();
            }
            all.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (var t in all.ToArray()) if (t.owner == null) t.Step(dt);
            all.RemoveAll(t => t.dead || t.owner != null);
        }

        internal static void Each(Object o, Action<Tween> a)
        {
            foreach (var t in all.ToArray()) if (ReferenceEquals(t.target, o) && !t.dead && t.owner == null) a(t);
        }
    }
}

namespace DG.Tweening.Core
{
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Carries no settings here, unlike DOTween's path options, which hold orientation and
    /// axis-lock settings.
    /// </summary>
    internal class PathOptions { }
}
