// Stand-in for DOTween's shortcuts on Transform and on UI graphics (DOTweenModuleUI).
// Each tween's target is the object it is created on; it reads its start value when it starts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here, unlike DOTween, which rounds the values to whole numbers
            // when it is true; the same holds for DOLocalMoveX and DOLocalMoveY.
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, _ => endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, _ => endValue);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, start => RotationEnd(start, endValue, mode));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, start => RotationEnd(start, endValue, mode));
        }

        /// <summary>Shakes the local position by punch, fading over vibrato swings, and ends where it started.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            // elasticity and snapping are ignored in this stub, unlike DOTween, which uses
            // elasticity to set how far the shake swings back past the start.
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return p =>
                {
                    float k = p >= 1 ? 0 : (float)Math.Sin(p * vibrato * Math.PI) * (1 - p);
                    target.localPosition = new Vector3(start.x + punch.x * k, start.y + punch.y * k, start.z + punch.z * k);
                };
            }));
        }

        // Fast turns the short way round; FastBeyond360 goes to the angles as given; LocalAxisAdd adds them.
        private static Vector3 RotationEnd(Vector3 start, Vector3 end, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd) return new Vector3(start.x + end.x, start.y + end.y, start.z + end.z);
            if (mode == RotateMode.FastBeyond360) return end;
            return new Vector3(start.x + ShortWay(end.x - start.x), start.y + ShortWay(end.y - start.y), start.z + ShortWay(end.z - start.z));
        }

        private static float ShortWay(float delta) { return ((delta % 360) + 540) % 360 - 180; }

        internal static Tweener To(object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            }));
        }

        internal static Tweener To(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endOf)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = getter();
                Vector3 end = endOf(start);
                return p => setter(new Vector3(start.x + (end.x - start.x) * p, start.y + (end.y - start.y) * p, start.z + (end.z - start.z) * p));
            }));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }

        public static Tweener DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }

        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () => target.color.a,
                a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
        }
    }
}
