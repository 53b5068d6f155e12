/*
 * A ball that works on any level: when it stays in contact with a ball that is not already
 * merging, it upgrades that ball in place and sends itself back to its own pool in BallMgr.
 * Upgrade and Merge are emptied, so this ball never levels up or scores. The canWork flag limits
 * the effect to one use per appearance, and Appear sets it again.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class AnyBall : BallBase
    {
        public bool canWork = true;
        
        public override void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            // Pooled instances can return with canWork false from an earlier use, so Appear
            // re-arms it here. Unlike BallBase.Appear, it applies no level config or skin.
            canWork = true;
            if (needAnim)
            {
                PlayAnim(AnimType.Apeear, onFinish, 3f);
                // Speed 3 shortens the appear animation to about 0.633 / 3 ≈ 0.21 s. The Kinematic
                // body holds the ball still until BallBase.AllowDrop makes it Dynamic.
                m_Rigidbody.bodyType = RigidbodyType2D.Kinematic;
            }
            else
            {
                m_Rigidbody.bodyType = RigidbodyType2D.Dynamic;
            }
        }

        public override void Upgrade(bool giveScore=true)
        {
        }

        public override void Merge(bool giveScore=true)
        {
        }

        public override void Recycle()
        {
            TMonoSingleton<BallMgr>.S.RecycleAnyBall(this);
        }

        private int delayTimer;

        void OnCollisionStay2D(Collision2D other)
        {
            if (!canWork)
            {
                return;
            }
            // A ball already merging is left alone; a later contact upgrades it.
            if (other.transform.GetComponent<BallBase>() != null && !other.transform.GetComponent<BallBase>().isUnderMerge)
            {
                var otherBall = other.transform.GetComponent<BallBase>();
                // BallBase.Upgrade only raises the level when isHolder is true, so the holder
                // flags are set first. isUnderMerge keeps the other ball's own collision check
                // from pairing it meanwhile.
                otherBall.isUnderMerge = true;
                isHolder = false;
                otherBall.isHolder = true;
                // Passing false means the Merge called by the upgrade adds no exp or score.
                otherBall.Upgrade(false); 
                Recycle();
                // Cleared so later stay callbacks before the recycle takes effect do nothing.
                canWork = false;
            }
           
        } 
        

    }
}
