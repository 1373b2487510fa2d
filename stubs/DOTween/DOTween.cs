// Stand-in for DOTween's tweens and sequences (plug-in not available here). Tweens tick on EngineHost.OnFrame with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        InOutCubic,
        OutQuart,
        InOutQuint,
    }

    /// <summary>
    /// The running tweens; they advance once a frame, and one whose target was destroyed stops quietly.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineHost.OnFrame += Tick;
        }

        /// <summary>
        /// A new, empty sequence; it plays from the next frame.
        /// </summary>
        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            running.Remove(tween);
        }

        /// <summary>
        /// A tween on target: setup runs when it starts, captures the start values and returns what applies an eased fraction.
        /// </summary>
        internal static Tweener Create(object target, float duration, Func<Action<float>> setup)
        {
            return Add(new Tweener(target, duration, setup));
        }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t))
                {
                    continue;
                }
                if (t.TargetGone || t.Advance(dt))
                {
                    running.Remove(t);
                }
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InCubic:
                    return p * p * p;
                case Ease.InOutCubic:
                    return p < 0.5f ? 4f * p * p * p : 1f - (float)Math.Pow(2f - 2f * p, 3) / 2f;
                case Ease.OutQuart:
                    return 1f - (float)Math.Pow(1f - p, 4);
                case Ease.InOutQuint:
                    return p < 0.5f ? 16f * (float)Math.Pow(p, 5) : 1f - (float)Math.Pow(2f - 2f * p, 5) / 2f;
                default:
                    return 1f - (1f - p) * (1f - p);
            }
        }
    }

    /// <summary>
    /// A tween or sequence: plays its loops (-1 = forever) over time and applies its value at each step.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        private float position;
        private int completedLoops;
        private bool started;

        internal abstract float Duration { get; }

        /// <summary>
        /// Captures the start values (once, the first time the tween plays).
        /// </summary>
        protected abstract void Startup();

        /// <summary>
        /// Applies the state at time (0..Duration) of the current loop.
        /// </summary>
        internal abstract void Apply(float time);

        /// <summary>
        /// Prepares the next loop.
        /// </summary>
        protected virtual void Rewind()
        {
        }

        internal virtual bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal void StartIfNeeded()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
        }

        /// <summary>
        /// Moves dt seconds on; true when the last loop has finished.
        /// </summary>
        internal bool Advance(float dt)
        {
            StartIfNeeded();
            position += dt;
            float d = Duration;
            while (true)
            {
                if (position < d)
                {
                    Apply(position);
                    return false;
                }
                Apply(d);
                completedLoops++;
                if (loops >= 0 && completedLoops >= Math.Max(1, loops))
                {
                    return true;
                }
                Rewind();
                if (d <= 0f)
                {
                    position = 0f;
                    return false;
                }
                position -= d;
            }
        }
    }

    /// <summary>
    /// A tween of one value from its value at start to an end value.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> setup;
        private Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.setup = setup;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        protected override void Startup()
        {
            apply = setup();
        }

        internal override void Apply(float time)
        {
            float p = duration <= 0f ? 1f : Mathf.Clamp01(time / duration);
            apply(DOTween.Evaluate(ease, p));
        }
    }

    /// <summary>
    /// Tweens placed on a timeline (nested tweens play once each loop); its ease defaults to linear.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float start;
            public Tween tween;
            public bool done;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private float duration;
        private float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>
        /// Adds tween at the end of the sequence.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            return Place(duration, tween);
        }

        /// <summary>
        /// Adds tween at the start of the last added one.
        /// </summary>
        public Sequence Join(Tween tween)
        {
            return Place(lastStart, tween);
        }

        private Sequence Place(float at, Tween tween)
        {
            DOTween.Remove(tween);
            entries.Add(new Entry { start = at, tween = tween });
            lastStart = at;
            duration = Math.Max(duration, at + tween.Duration);
            return this;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetGone
        {
            get { return base.TargetGone || entries.Exists(e => e.tween.TargetGone); }
        }

        protected override void Startup()
        {
        }

        protected override void Rewind()
        {
            foreach (Entry e in entries)
            {
                e.done = false;
            }
        }

        internal override void Apply(float time)
        {
            if (duration > 0f)
            {
                time = DOTween.Evaluate(ease, Mathf.Clamp01(time / duration)) * duration;
            }
            foreach (Entry e in entries)
            {
                if (e.done || time < e.start)
                {
                    continue;
                }
                e.tween.StartIfNeeded();
                float local = time - e.start;
                if (local >= e.tween.Duration)
                {
                    e.tween.Apply(e.tween.Duration);
                    e.done = true;
                }
                else
                {
                    e.tween.Apply(local);
                }
            }
        }
    }

    /// <summary>
    /// The chaining settings.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// How many times it plays; -1 plays forever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }
}
