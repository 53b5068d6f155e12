/*
 * A special ball: when it stays in contact with any ball, it asks BallMgr to push every ball, then
 * sends itself back to its own pool. Upgrade and Merge are emptied, so it never levels or scores.
 * canWork is set again in Appear and checked before the effect.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class ForceBall : BallBase
    {
        public bool canWork = true;
        
        public override void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            // Re-armed on each appearance. No level config or skin is applied.
            canWork = true;
            if (needAnim)
            {
                // Speed 3 gives an appear animation of about 0.21 s. The Kinematic body holds the
                // ball until AllowDrop.
                PlayAnim(AnimType.Apeear, onFinish, 3f);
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
            TMonoSingleton<BallMgr>.S.RecycleForceBall(this);
        }

        private int delayTimer;

        void OnCollisionStay2D(Collision2D other)
        {
            if (!canWork)
            {
                return;
            }
            // The effect fires for any ball, whatever its level or merge state.
            if (other.transform.GetComponent<BallBase>() != null)
            {
                TMonoSingleton<BallMgr>.S.ForceAllBall();
                Recycle();
            }
           
        } 
        

    }
}
