// Stand-in for DOTween's shortcuts (DG.Tweening): tweens of transforms, a material's offset and plain values.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new VectorTweener(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, duration, () => target.position, v => target.position = v, 1, endValue);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            new VectorTweener(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) =>
            Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 2, endValue);

        /// <summary>Tweens the euler angles: the shortest way on each axis, or by the value when relative.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new VectorTweener(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, endValue, true);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            new VectorTweener(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, true);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new VectorTweener(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        /// <summary>Swings the scale about its start towards the punch and back, dying away, and ends exactly at the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new PunchTweener(target, duration, () => target.localScale, v => target.localScale = v, punch, vibrato, elasticity);

        /// <summary>Moves to the end point (world space) in numJumps arcs of jumpPower height.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            new Sequence(target, endValue, jumpPower, numJumps, duration);

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration) =>
            new VectorTweener(target, duration, () => target.mainTextureOffset, v => target.mainTextureOffset = v, endValue);

        /// <summary>Tweens one axis of a vector; the other axes keep what they hold at each update.</summary>
        private static Tweener Axis(Object target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue) =>
            new VectorTweener(target, duration, () => new Vector3(Get(get(), axis), 0, 0), v => set(With(get(), axis, v.x)),
                new Vector3(endValue, 0, 0));

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0)
            {
                v.x = value;
            }
            else if (axis == 1)
            {
                v.y = value;
            }
            else
            {
                v.z = value;
            }

            return v;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back each update with a value going from `from` to `to`; it has no target.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            new VectorTweener(null, duration, () => new Vector3(from, 0, 0), v => onVirtualUpdate(v.x), new Vector3(to, 0, 0));
    }

    /// <summary>Tweens a vector (a single float rides in x) from its start to its end value.</summary>
    internal sealed class VectorTweener : Tweener
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 endValue;
        private readonly bool angles;
        private Vector3 start;
        private Vector3 change;

        internal VectorTweener(Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, bool angles = false)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.angles = angles;
        }

        internal override float Startup()
        {
            start = getter();
            change = isRelative ? endValue : endValue - start;
            if (angles && !isRelative)
            {
                change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
            }

            return change.magnitude;
        }

        internal override void Apply(float t, int increments) => setter(start + change * (increments + t));
    }

    /// <summary>
    /// Swings about the start value: vibrato half-swings, towards the punch and back (the back swings scaled
    /// by elasticity), dying away to nothing at the end.
    /// </summary>
    internal sealed class PunchTweener : Tweener
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 punch;
        private readonly int vibrato;
        private readonly float elasticity;
        private Vector3 start;

        internal PunchTweener(Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, int vibrato, float elasticity)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.punch = punch;
            this.vibrato = vibrato < 1 ? 1 : vibrato;
            this.elasticity = Mathf.Clamp01(elasticity);
        }

        internal override float Startup()
        {
            start = getter();
            return punch.magnitude;
        }

        internal override void Apply(float t, int increments)
        {
            float swing = (float)Math.Sin(Math.PI * vibrato * t);
            if (swing < 0)
            {
                swing *= elasticity;
            }

            setter(t >= 1 ? start : start + punch * (swing * (1 - t)));
        }
    }
}
