/*
 * Core merge ball. Appear applies the per-level config and skin and can play a spawn animation
 * with the body held Kinematic; AllowDrop then releases it. All three collision callbacks go to
 * DoCollisionCheck. When two balls of the same level touch and neither is merging, both are
 * flagged. The lower ball becomes the holder, and the other tweens onto it and is recycled. The
 * holder's Upgrade then raises its level and calls Merge, which reapplies the config, plays
 * effects, saves, and awards 2^level. The flags isUnderMerge and isHolder are read and written
 * across both balls of a pair.
 */
using System;
using DG.Tweening;
using Ixberex;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace SydaTia.Game
{
    public class BallBase : MonoBehaviour
    {
        public enum AnimType
        {
            Idle,
            Apeear,
            Rotate
        }

        /// <summary>
        /// Both canCheck and canCheckFlag must be true for DoCollisionCheck to pair balls or react
        /// to OverWall. InitInfo and AllowDrop set canCheck, and ChangeTo128(true) clears it.
        /// </summary>
        public bool canCheck = true;
        public bool canCheckFlag = true;
        public BallType ballType;
        public int serializeNO = 0;
        private int m_Level;

        public int level
        {
            get { return m_Level; }
        }

        /// <summary>
        /// 当前球上挂着的球，在合并后，上方的球播球收起的动画
        /// </summary>
        public bool isHolder = false;

        [SerializeField] protected CircleCollider2D m_Collider;
        [SerializeField] protected Animator m_Anim;
        [SerializeField] protected Spine.Unity.SkeletonAnimator m_SkeletonAnim;
        [SerializeField] protected Rigidbody2D m_Rigidbody;
        [SerializeField] private MeshRenderer m_Mesh;
        [SerializeField] private GameObject m_GoRedBag;
        


        /// <summary>
        /// Row for the current level. When the lookup returns null, the collider, mass and scale
        /// keep their previous values.
        /// </summary>
        private TDBallInfo m_Conf;
        /// <summary>
        /// False for 1.5 s after AddForce, so a pushed ball touching OverWall does not open the
        /// revive panel.
        /// </summary>
        private bool m_CheckGameOver = true;
        
        void ChangeSkin(int lv)
        {
            // Level 0 and levels above 13 have no skin name, so the current skin stays. 13 is also
            // the highest level that Upgrade reaches.
            if (lv == 0 || lv > 13)
            {
                return;
            }
            m_SkeletonAnim.skeleton.SetSkin("ball_" + lv);
            // The setup pose is reapplied after the skin change so the slots show the new skin's
            // attachments.
            m_SkeletonAnim.skeleton.SetSlotsToSetupPose();
        }

        protected void PlayAnim(AnimType animType, Action onFinish = null, float speed = 1f)
        {
            // The Animator's State parameter takes the enum value: Idle 0, Apeear 1, Rotate 2.
            m_Anim.SetInteger("State", (int) animType);
            m_Anim.speed = speed;

            // Waits 0.633 / speed seconds (for example, speed 4 gives about 0.158 s), then returns
            // to Idle. It does this and invokes the callback only if the ball is still active, so
            // a ball recycled mid-animation gets no callback.
            this.CallWithDelay(()=> {
                if (gameObject.activeInHierarchy)
                {
                    m_Anim.SetInteger("State", (int) AnimType.Idle);
                    m_Anim.speed = 1;
                    onFinish?.Invoke();
                }
            },0.633f/speed);
        }

        private void InitInfo(int lv)
        {
            m_Level = lv;
            m_Conf = TDBallInfoTable.GetData(lv);
            if (m_Conf!=null)
            {
                // Collider offset and radius, mass and uniform scale all come from the level row.
                m_Collider.offset = new Vector3(m_Conf.GetOffsetX(), m_Conf.GetOffsetY());
                m_Collider.radius = m_Conf.radius;
                m_Rigidbody.mass = m_Conf.mass;
                transform.localScale = Vector3.one * m_Conf.sizeRate;
            } 
            // Flags are reset so a pooled or merged ball starts fresh with no pending merge.
            isHolder = false;
            canCheck = true;
            isUnderMerge = false;
            // The mesh and red-bag objects are optional; balls without them skip the visual reset.
            if (m_Mesh == null || m_GoRedBag == null)
            {
                return;
            }
            m_Mesh.enabled = true;
            m_GoRedBag.SetActive(false);
        }

        public virtual void Appear(int lv, bool needAnim = true, Action onFinish = null)
        {
            // Only Normal balls run this body. AnyBall and ForceBall override Appear.
            if (ballType == BallType.Normal)
            {
                InitInfo(lv);
                
                ChangeSkin(lv);
                if (needAnim)
                {
                    PlayAnim(AnimType.Apeear, onFinish, 4f);
                    // The Kinematic body keeps the ball from falling during the appear animation
                    // until AllowDrop runs.
                    m_Rigidbody.bodyType = RigidbodyType2D.Kinematic;
                }
                else
                {
                    m_Rigidbody.bodyType = RigidbodyType2D.Dynamic;
                }
            } 
        }

        public void AllowDrop()
        {
            m_Rigidbody.bodyType = RigidbodyType2D.Dynamic;
            canCheck = true;
            // The collider turns solid again 0.12 scaled seconds later. This timer id is not kept,
            // so it cannot be cancelled.
            TMonoSingleton<Timer>.S.Post2Scale((i) =>
            {
                EnableCollider(true);
            }, 0.12f);
        }

        private int delayTimer;
        public virtual void Upgrade(bool giveScore=true)
        {
            // A pending re-enable from an earlier upgrade is cancelled, so checks on every ball
            // stay off until 0.1 s after the latest upgrade.
            if (delayTimer>0)
            {
                TMonoSingleton<Timer>.S.Cancel(delayTimer);
            }
            TMonoSingleton<BallMgr>.S.EnableAllCheck(false);
            delayTimer = TMonoSingleton<Timer>.S.Post2Scale((i) =>
            {
                TMonoSingleton<BallMgr>.S.EnableAllCheck(true);
            }, 0.1f);
            // Only the holder gains a level. On the other ball of a pair, only the check pause
            // above takes effect.
            if (isHolder)
            {
                // For example, level 12 becomes 13 and merges. A ball already at 13 instead sends
                // the max-level event, opens the credit panel and is recycled.
                if (m_Level < 13)
                {
                    m_Level++;

                    // The new level is compared with BallMgr.curMaxLv; the event fires only when
                    // the level exceeds it.
                    if (m_Level > TMonoSingleton<BallMgr>.S.curMaxLv)
                    {
                        TSingleton<EventSystem>.S.Send(EventID.OnMaxLevelChange);
                    }
                    Merge(giveScore);
                }
                else
                {
                    TSingleton<EventSystem>.S.Send(EventID.OnMaxLevelChange);
                    TMonoSingleton<UIMgr>.S.OpenPanel< CreditUI>(CreditUI.CreditReadpackPopPanel);
                    Recycle();
                }
            }
        }

        public virtual void Merge(bool giveScore = true)
        {
            // InitInfo also clears isHolder and isUnderMerge and re-enables canCheck, so the
            // merged ball can pair again right away.
            InitInfo(m_Level);
            ChangeSkin(m_Level);
            
            PlayAnim(AnimType.Rotate);
            // Records a first-merge analytics event once per level, using a PlayerPrefs flag.
            SaveMergeData(m_Level);

            if (m_Level == 11)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckMergeTimes);
            }
            
            TMonoSingleton<EffectControl>.S.PlayMergeEffect(transform.position + new Vector3(0f,1f,0f),0.5f);

            CustomExtensions.DoBuzz();
            TMonoSingleton<BallMgr>.S.SaveData();
            // Reward is 2^level, for example 32 for level 5. It is used for both exp and score.
            var c = (int) Math.Pow(2, m_Level);

            // The combo check is skipped for one SDK channel and when remote config closes tasks.
            if (!CustomExtensions.GetSDKChannel().Equals("taptap") && !TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask)
            {
                TMonoSingleton<BallMgr>.S.CheckCombo();
            }
            
            if (giveScore)
            {
                DataClassHandler<GameData>.data.gamingData.AddExp(c);
                DataClassHandler<GameData>.data.gamingData.AddScore(c);
            }
            isUnderMerge = false;
        }
        /// <summary>
        /// Set on both balls when a pair forms. Any ball with this flag is ignored by further
        /// pairing until Merge, InitInfo or Recycle clears it.
        /// </summary>
        public bool isUnderMerge;
        public virtual void Recycle()
        {
            TMonoSingleton<BallMgr>.S.RecycleBall(this);
            isUnderMerge = false;
        }

        public void AddForce()
        {
            // Random push: sideways between -100 and 100, upward between 800 and 1500. The
            // game-over check is also suspended for 1.5 s.
            m_Rigidbody.AddForce(new Vector2(RandomHelper.Range(-100,100),RandomHelper.Range(800,1500)),ForceMode2D.Force);
            m_CheckGameOver = false;
            this.CallWithDelay(() => { m_CheckGameOver = true;},1.5f);
        }

        public void EnableCollider(bool enable)
        {
            // Disabling turns the collider into a trigger rather than switching it off, so the
            // ball passes through others.
            m_Collider.isTrigger = !enable;
        }

        void OnCollisionStay2D(Collision2D other)
        {
            DoCollisionCheck(other);
        }

        void OnCollisionExit2D(Collision2D other)
        {
            // Exit also runs the check, so a pair can form on enter, stay or exit.
            DoCollisionCheck(other);
        }


        void OnCollisionEnter2D(Collision2D other)
        {
            DoCollisionCheck(other);
        }

        public void DoCollisionCheck(Collision2D other)
        {
            if (other.transform.CompareTag("RecycleWall"))
            {
                Recycle();
            }
            // The RecycleWall branch above runs regardless of these flags.
            if (canCheck && canCheckFlag)
            {
                if (other.transform.GetComponent<BallBase>() != null)
                {
                    var otherBall = other.transform.GetComponent<BallBase>();

                    // If either ball is already in a merge, this contact is ignored.
                    if (isUnderMerge || otherBall.isUnderMerge)
                    {
                        return;
                    }
                    if (otherBall.level == m_Level)
                    {
                        isUnderMerge = true;
                        otherBall.isUnderMerge = true;
                        // The lower ball holds, and on equal height this ball holds. For example,
                        // with this at y = 1 and the other at y = 2, the other ball moves down
                        // onto this one.
                        if (otherBall.transform.position.y >= transform.position.y)
                        {
                            isHolder = true;
                            otherBall.isHolder = false;
                            DoMove(this, otherBall);
                        }
                        else
                        {
                            isHolder = false;
                            otherBall.isHolder = true;
                            DoMove(otherBall, this);
                        }
                    }
                }

                // OverWall is checked only outside the window after AddForce.
                if (!m_CheckGameOver)
                {
                    return;
                }
                if (other.transform.CompareTag("OverWall"))
                {
                    // Touching OverWall pauses the game and opens the revive panel.
                    TMonoSingleton<BallMgr>.S.GamePause(true);
                    TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.RevivePanel);
                }
            }
        }

        /// <summary>
        /// Tweens mover onto target, then recycles mover and upgrades target.
        /// </summary>
        public void DoMove(BallBase target, BallBase mover)
        {
            // Tweens to the target's localPosition over 0.1 s, so the two balls end together only
            // if they share a parent. Upgrade is called with its default giveScore of true.
            mover.transform.DOLocalMove(target.transform.localPosition, 0.1f).OnComplete(() =>
            {
                mover.Recycle();
                target.Upgrade();
            });
        }

        /// <summary>
        /// Set only by ChangeTo128.
        /// </summary>
        private bool canClick = false;
        public void ChangeTo128(bool show)
        {
            // Showing the red bag also turns off checks for this ball; hiding it turns them back
            // on.
            canCheck = !show;
            canClick = show;
            if (m_Mesh == null || m_GoRedBag == null)
            {
                return;
            }
            m_Mesh.enabled = !show;
            m_GoRedBag.SetActive(show);
        }

        public void OnBallClick()
        {
            if (!canClick)
            {
                return;
            }

            // Only a level-7 ball responds to clicks.
            if (level != 7)
            {
                return;
            }
            if (m_Mesh == null || m_GoRedBag == null)
            {
                return;
            }
            ChangeTo128(false);
            int dropCoin = PlayerInfoMgr.GetCoinByTable(CoinScene.CollectCoin);
            // The coin amount is capped at 2999; for example, 3500 becomes 2999.
            if (dropCoin>=3000)
            {
                dropCoin = 2999;
            }
            TSingleton<CreditServerMgr>.S.MissionSubmit(CreditUtils.GetStagedMissionId("daily_dropcoin"),dropCoin, 0, 1);
            TSingleton<DropCoinMgr>.S.AddDropGetCount(null);
        }
        
       private void SaveMergeData(int level)
       {
           // One PlayerPrefs key per level marks that level's first merge as already reported.
           if (!PlayerPrefs.HasKey("ball_merge_"+ level))
           {
               TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("firstMerge",Math.Pow(2, level).ToString());
               PlayerPrefs.SetInt("ball_merge_"+ level,1);
           }
       }
    }
}
