// Stand-in for DOTween (DG.Tweening): tweens, their settings and kill, advanced on the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    /// <summary>Linear is linear; every other ease, Unset included, eases as DOTween's default, OutQuad.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public enum RotateMode
    {
        Fast
    }

    /// <summary>
    /// A running tween. It starts at its first update after its delay: it then takes its start value from
    /// its target, and moves over its duration (or at its speed) through its loops. A tween whose target has
    /// been destroyed is killed silently, as DOTween's safe mode does.
    /// </summary>
    public abstract class Tween
    {
        internal readonly Object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal float delay;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal UpdateType updateType;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool active = true;
        private float duration;
        private bool started;
        private double elapsed;

        internal Tween(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Takes the start value from the target; gives the distance to cover, for speed-based tweens.</summary>
        internal abstract float Startup();

        /// <summary>Sets the target at the eased fraction of one loop, after the given number of whole changes (Incremental).</summary>
        internal abstract void Apply(float t, int increments);

        internal void Advance(float deltaTime)
        {
            if (!(target is null) && !target)
            {
                active = false;
                return;
            }

            elapsed += deltaTime;
            if (!started)
            {
                if (elapsed < delay)
                {
                    return;
                }

                elapsed -= delay;
                started = true;
                float distance = Startup();
                if (isSpeedBased)
                {
                    duration = duration > 0 ? distance / duration : 0;
                }

                Run(onStart);

                if (!active)
                {
                    return;
                }
            }

            int loopCount = loops == 0 ? 1 : loops;
            if (loopCount > 0 && (duration <= 0 || elapsed >= duration * loopCount))
            {
                Render(loopCount - 1, 1);
                Complete();
            }
            else if (duration <= 0)
            {
                Render(0, 1);
            }
            else
            {
                int loop = (int)(elapsed / duration);
                Render(loop, (float)(elapsed / duration - loop));
            }
        }

        private void Render(int loop, float position)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float t = backwards ? 1 - position : position;
            Apply(ease == Ease.Linear ? t : t * (2 - t), loopType == LoopType.Incremental ? loop : 0);
            Run(onUpdate);
        }

        /// <summary>Runs a callback as Unity runs a script's code: an exception is logged, the tween goes on.</summary>
        private static void Run(TweenCallback callback)
        {
            if (callback != null)
            {
                EngineLoop.Call(() => callback());
            }
        }

        private void Complete()
        {
            if (!active)
            {
                return;
            }

            active = false;
            Run(onComplete);
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(Object target, float duration) : base(target, duration)
        {
        }
    }

    /// <summary>
    /// In this stand-in a sequence is made only by DOJump: the target moves to the end point while it rises
    /// and falls in arcs of the jump height. Its ease is Linear unless set, as for DOTween's sequences.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly Transform transform;
        private readonly Vector3 endValue;
        private readonly float jumpPower;
        private readonly int numJumps;
        private Vector3 start;
        private Vector3 change;

        internal Sequence(Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) : base(target, duration)
        {
            transform = target;
            this.endValue = endValue;
            this.jumpPower = jumpPower;
            this.numJumps = numJumps < 1 ? 1 : numJumps;
            ease = Ease.Linear;
        }

        internal override float Startup()
        {
            start = transform.position;
            change = isRelative ? endValue : endValue - start;
            return change.magnitude;
        }

        internal override void Apply(float t, int increments)
        {
            float phase = t * numJumps;
            float arc = phase - (float)System.Math.Floor(phase);
            var position = start + change * (increments + t);
            position.y += jumpPower * 4 * arc * (1 - arc);
            transform.position = position;
        }
    }

    /// <summary>Advances the running tweens each frame (scaled time) or each fixed step, and drops them all on reset.</summary>
    internal static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenRunner()
        {
            EngineLoop.Update += () => Run(UpdateType.Normal, Time.deltaTime);
            EngineLoop.FixedStep += () => Run(UpdateType.Fixed, Time.fixedDeltaTime);
            EngineLoop.Resetting += () =>
            {
                tweens.ForEach(t => t.active = false);
                tweens.Clear();
            };
        }

        internal static void Add(Tween tween) => tweens.Add(tween);

        /// <summary>
        /// Tweens made by callbacks during the pass are advanced in the same pass. A tween whose update throws
        /// (its target gone, say) is killed and the exception logged; its callbacks' exceptions are only logged.
        /// </summary>
        private static void Run(UpdateType updateType, float deltaTime)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                var tween = tweens[i];
                if (tween.active && tween.updateType == updateType)
                {
                    try
                    {
                        tween.Advance(deltaTime);
                    }
                    catch (Exception e)
                    {
                        tween.active = false;
                        Debug.LogException(e);
                    }
                }
            }

            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween without completing it; nothing happens on null.</summary>
        public static void Kill(this Tween t)
        {
            if (t != null)
            {
                t.active = false;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t.loopType);

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>The duration given becomes a speed in units per second.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.isSpeedBased = true;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            t.updateType = updateType;
            return t;
        }

        /// <summary>Runs after the last loop; never for infinite loops or killed tweens.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Runs once, when the tween starts after its delay.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }
    }
}
