// Stand-in for DOTween: tweens advance on game time each frame (Engine.Updating), move linearly
// whatever the ease, set their end value, call OnStart/OnUpdate/OnComplete, and repeat their loops
// (-1: forever). A tween whose target object is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, InOutSine, InOutQuad, OutQuad, InOutCubic, InBack, OutBack, InOutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum LogBehaviour { ErrorsOnly }

    public static class DOTween
    {
        /// <summary>
        /// Linear here, where DOTween defaults to OutQuad; nothing in this stub reads it, since
        /// every tween moves linearly.
        /// </summary>
        public static Ease defaultEaseType = Ease.Linear;

        private static readonly List<Tween> s_Active = new List<Tween>();
        private static bool s_Hooked;

        /// <summary>
        /// Does nothing in this stub, unlike DOTween, which sets itself up and applies these
        /// settings here; the update hook is instead added when the first tween is created.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Sequence Sequence() { return Add(new Sequence()); }

        /// <summary>Stops the tweens created on this target (completing them first if asked); returns their count.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var tween in s_Active.ToArray())
            {
                // Matches only by reference to the target, unlike DOTween, which also kills tweens
                // whose id equals the argument.
                if (!tween.active || !ReferenceEquals(tween.target, targetOrId)) continue;
                if (complete) tween.Complete();
                tween.active = false;
                count++;
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.Updating += Update;
            }
            s_Active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) { s_Active.Remove(tween); }

        private static void Update()
        {
            foreach (var tween in s_Active.ToArray())
            {
                if (tween.active && tween.target is UnityEngine.Object obj && obj == null) tween.active = false;
                try { if (tween.active) tween.Advance(Time.deltaTime); }
                catch (Exception e) { tween.active = false; Debug.LogException(e); }
                if (!tween.active) s_Active.Remove(tween);
            }
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal bool active = true;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onStart, onUpdate, onComplete;
        private float m_Elapsed;
        private bool m_Started;

        internal float FullDuration => duration * Math.Max(loops, 1);

        // Moves the tween by dt seconds of game time; a tween that reaches its end is finished.
        internal void Advance(float dt)
        {
            if (!m_Started)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                Goto(0);
                m_Started = true;
                onStart?.Invoke();
                if (!active) return;
            }
            m_Elapsed += dt;
            if (loops >= 0 && m_Elapsed >= FullDuration) { Complete(); return; }
            Goto(m_Elapsed);
            onUpdate?.Invoke();
        }

        internal void Complete()
        {
            if (!m_Started) { m_Started = true; Goto(0); onStart?.Invoke(); }
            Goto(FullDuration);
            active = false;
            onUpdate?.Invoke();
            onComplete?.Invoke();
        }

        // Sets the values for a time in [0, full duration]; the end of the last loop gives the end value.
        internal void Goto(float time)
        {
            int loop = duration > 0 ? (int)(time / duration) : Math.Max(loops, 1);
            float t = duration > 0 ? time / duration - loop : 1;
            if (loops >= 0 && loop >= Math.Max(loops, 1)) { loop = Math.Max(loops, 1) - 1; t = 1; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(loopType == LoopType.Incremental ? loop + t : t);
        }

        /// <summary>Applies the progress p (0 start, 1 end, beyond 1 for incremental loops).</summary>
        internal abstract void Apply(float p);
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> m_Setup;
        private Action<float> m_Apply;

        // setup runs when the tween starts: it reads the start value and returns the setter of progress.
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            m_Setup = setup;
        }

        internal override void Apply(float p)
        {
            m_Apply ??= m_Setup();
            m_Apply(p);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> m_Tweens = new List<(float, Tween)>();

        internal void Insert(Tween tween)
        {
            DOTween.Remove(tween);
            m_Tweens.Add((duration, tween));
            duration += tween.delay + tween.FullDuration;
        }

        internal override void Apply(float p)
        {
            float time = p * duration;
            foreach (var (start, tween) in m_Tweens)
            {
                float local = time - start - tween.delay;
                if (local >= 0) tween.Goto(Math.Min(Math.Max(local, 0), tween.FullDuration));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Insert(t); return s; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Returns the tween unchanged, unlike DOTween, which applies the ease; every tween here
        /// stays linear.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }
}
