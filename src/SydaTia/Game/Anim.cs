/*
 * Builds reusable DOTween sequences that animate a transform's scale, rotation or local position,
 * or fade an Image. Each helper returns its Sequence so the caller can store, chain or kill it.
 * Most helpers read the current local scale, rotation or position when called and loop back to
 * that value. Some first reset the transform or image to a start state. A loop count of -1 repeats
 * without end.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class Anim
    {
        /// <summary>
        /// 呼吸
        /// </summary>
        /// <returns></returns>
        public static Sequence PlayBreathEffect(Transform transform, float duration, float delay, int loop = -1)
        {
            // The breath cycles between 95% and 110% of the scale at call time. With scale 1 it
            // goes 0.95 → 1.1 → 0.95, so one cycle takes twice duration. Setting the slim scale
            // first makes the loop begin at its low point. The inner tweens keep InOutSine, while
            // the Linear ease applies to the sequence as a whole.
            Vector3 normalScale = transform.localScale;
            Vector3 slimScale = normalScale * .95f;

            transform.localScale = slimScale;
            return DOTween.Sequence().Append(transform.DOScale(normalScale * 1.1f, duration).SetEase(Ease.InOutSine))
                           .Append(transform.DOScale(slimScale, duration).SetEase(Ease.InOutSine))
                           .SetLoops(loop).SetEase(Ease.Linear).SetDelay(delay);
        }

        /// <summary>
        /// 果冻效果
        /// </summary>
        public static Sequence PlayJellyEffect(Transform transform, float s, float dur, int loop = -1)
        {
            // Each half lasts dur, so one cycle takes twice dur. The peak is relative to the current
            // scale: with s = 1.2 and scale 2, it peaks at 2.4.
            var scale = transform.localScale;
            // InOutBounce is set on the whole sequence, so the bounce shapes the full
            // grow-and-return cycle.
            return DOTween.Sequence().Append(transform.DOScale(scale * s, dur))
                .Append(transform.DOScale(scale, dur)).SetEase(Ease.InOutBounce).SetLoops(loop);
        }

        public static Sequence PlayShakeEffect(Transform transform, float dur)
        {
            // The target is always relative to unit scale, not the current one, so the object ends
            // at exactly Vector3.one. It grows to 1.1 and returns, playing once over two times
            // dur.
            var scale = Vector3.one;
            return DOTween.Sequence().Append(transform.DOScale(scale * 1.1f, dur))
                .Append(transform.DOScale(scale, dur)).SetEase(Ease.OutBack).SetLoops(1);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="degree">旋转到的度数</param>
        /// <param name="duration">旋转持续时间</param>
        /// <param name="loop">循环次数，-1代表无限循环</param>
        public static Sequence PlayRotateEffect(Transform transform, float degree, float duration, int loop = -1)
        {
            // Each loop swings +degree on local Z and returns to the starting angles, then swings
            // -degree and returns. With degree 15 it goes +15, 0, -15, 0, taking four times
            // duration.
            Quaternion normalRot = transform.localRotation;
            return DOTween.Sequence()
                    .Append(transform.DOLocalRotate(new Vector3(0, 0, degree), duration, RotateMode.LocalAxisAdd))
                    .Append(transform.DOLocalRotate(normalRot.eulerAngles, duration))
                    .Append(transform.DOLocalRotate(new Vector3(0, 0, -degree), duration, RotateMode.LocalAxisAdd))
                    .Append(transform.DOLocalRotate(normalRot.eulerAngles, duration))
                    .SetLoops(loop);
        }

        public static Sequence PlayLargenEffect(Transform transform, float duration)
        {
            // This needs an Image on the same transform. It starts at zero scale and fully
            // transparent white. The separate fade to 0.3 is not part of the sequence, so it runs
            // alongside the scale-up; the sequence then fades to 0.
            transform.localScale = Vector3.zero;
            Image image = transform.GetComponent<Image>();
            image.color = new Color(1f, 1f, 1f, 0);
            image.DOFade(.3f, duration);
            return DOTween.Sequence().Append(transform.DOScale(Vector3.one * 1.3f, duration))
                .Append(image.DOFade(0, duration))
                .SetEase(Ease.Linear).SetLoops(1);
        }

        public static Sequence PlayMoveX(Transform transform, float endPos, float duration)
        {
            // With infinite loops and DOTween's default restart looping, each pass jumps back to
            // the start X and moves again.
            return DOTween.Sequence().Append(transform.DOLocalMoveX(endPos, duration)).SetEase(Ease.Linear)
                .SetLoops(-1);
        }

        public static Sequence PlayMoveY(Transform transform, float endPos, float duration)
        {
            // Any running tweens on this transform are killed first, so an earlier move cannot
            // fight this one. The move plays once.
            transform.DOKill();
            return DOTween.Sequence().Append(transform.DOLocalMoveY(endPos, duration)).SetEase(Ease.Linear)
                .SetLoops(1);
        }

        /// <summary>
        /// 上下移动
        /// </summary>
        public static Sequence PlayMoveUpDown(Transform transform, float range, float duration)
        {
            // The baseline Y is captured once. Each loop goes up by range, back, down by range and
            // back, which is four times duration.
            var localPos = transform.localPosition;
            return DOTween.Sequence().Append(transform.DOLocalMoveY(localPos.y + range, duration))
                .Append(transform.DOLocalMoveY(localPos.y, duration))
                .Append(transform.DOLocalMoveY(localPos.y - range, duration))
                .Append(transform.DOLocalMoveY(localPos.y, duration))
                .SetEase(Ease.Linear).SetLoops(-1);
        }

        /// <summary>
        /// 水平左右移动
        /// </summary>
        public static Sequence PlayPingPongMoveX(Transform transform, float range, float duration)
        {
            var localPos = transform.localPosition;
            // This is the horizontal twin of the vertical up-down move, with a 0.3 second delay
            // before the first loop.
            return DOTween.Sequence().Append(transform.DOLocalMoveX(localPos.x + range, duration))
                .Append(transform.DOLocalMoveX(localPos.x, duration)).Append(
                    transform.DOLocalMoveX(localPos.x - range, duration))
                .Append(transform.DOLocalMoveX(localPos.x, duration))
                .SetEase(Ease.Linear).SetLoops(-1).SetDelay(.3f);
        }

        /// <summary>
        /// 光效
        /// </summary>
        public static Sequence PlayShine(Image image, float dur, float delay, float scale)
        {
            // The image starts at zero scale and transparent. As in the largen effect, the fade-in
            // to 1 runs outside the sequence while the sequence scales up to one, then fades out.
            // The loop repeats after the given delay. The scale parameter is not read.
            image.gameObject.transform.localScale = Vector3.zero;
            image.color = new Color(1, 1, 1, 0);
            image.DOFade(1, dur);
            return DOTween.Sequence().Append(image.gameObject.transform.DOScale(Vector3.one, dur))
                .Append(image.DOFade(0, dur))
                                     .SetEase(Ease.InOutQuad).SetLoops(-1).SetDelay(delay);
        }
    }
}
