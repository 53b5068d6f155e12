/*
 * Runs the credit prize wheel. It lays out one item per wheel table row, spins to a reward chosen
 * by CreditWheelMgr once an ad callback fires, and grants that reward when the tween ends. A
 * 90-second cooldown kept as a timestamp in GameData locks the spin button, and a repeating timer
 * counts it down. m_IsWheeling blocks back and re-spin while the tween runs. m_ObjItems and
 * m_CancelID are cleared on close, because opening the panel builds the items and starts the
 * countdown again.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWheelPanel : AbstractPanel
    {
        [SerializeField]
        private Button m_BtnWheel;
        [SerializeField]
        private Button m_BtnBack;
        [SerializeField]
        private GameObject m_ObjItemBase;
        [SerializeField]
        private Transform m_TrsItemParent;
        [SerializeField]
        private Text m_TxtPts;
        [SerializeField]
        private Text m_TxtWheelCount;


        [SerializeField]
        private SydaTia.Game.CreditWheelPopMsg m_PopMsg;

        [SerializeField]
        private Text m_LeftTimeTxt;


        private List<GameObject> m_ObjItems = new List<GameObject>();

        
        /// <summary>
        /// Angle added to each item's placement and subtracted from the spin target, so the two
        /// cancel out for the chosen item.
        /// </summary>
        private float m_Offset = 30;

        private bool m_IsWheeling = false;

        /// <summary>
        /// Replaced by the table row count in OnUIInit. It sets how many items are built and the
        /// angle between them.
        /// </summary>
        private int m_WheelPiece = 6;

        /// <summary>
        /// Set in GoWheeling and read in OnWheelComplete as the wheel table row to grant.
        /// </summary>
        private int m_RewardId = 0;

        /// <summary>
        /// Handle of the running countdown timer, or -1 when none is running.
        /// </summary>
        private int m_CancelID = -1;

        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
            m_BtnWheel.onClick.AddListener(OnClickWheel);

            // Must run before InitWheelContent, since the loop there indexes dataList up to this
            // count.
            m_WheelPiece = SydaTia.Game.TDCreditWheelTable.count;
        }
        protected override void OnPanelOpen(params object[] args)
        {
            // Registered before the first refresh so point updates that arrive later also redraw
            // the chance count.
            RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdateWheelCount);

            InitWheelContent();

            UpdateWheelCount();
            DoRemainColdTime();
        }

        protected override void OnClose()
        {
            base.OnClose();

            // Items are rebuilt on every open, so they are destroyed here to keep them from piling
            // up under m_TrsItemParent.
            m_ObjItems.ForEach((p) =>
            {
                Destroy(p);
            });

            m_ObjItems.Clear();

            if (m_CancelID >= 0)
            {
                Timer.S.Cancel(m_CancelID);
                m_CancelID = -1;
            }

            
        }

        private void InitWheelContent()
        {
            // Example: with 6 rows the gap is 60, so item i sits at 60*i + 30 degrees.
            float gap = 360f / m_WheelPiece;

            for (int i = 0; i < m_WheelPiece; i++)
            {
                SydaTia.Game.TDCreditWheel wheelData = SydaTia.Game.TDCreditWheelTable.dataList[i];

                GameObject go = GameObject.Instantiate(m_ObjItemBase, m_TrsItemParent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, gap * i + m_Offset));
                go.GetComponent<CreditWheelItemBase>().UpdateItem(this, wheelData, i);
                m_ObjItems.Add(go);
            }
        }

        private void UpdateWheelCount(int key = 0, params object[] args)
        {
            m_TxtWheelCount.text = $"{DataClassHandler<CreditLocalData>.data.wheelData.chance}";
        }

        
        private void OnClickBack()
        {
            if (m_IsWheeling)
            {
                return;
            }
            else
            {
                CloseSelfPanel();
            }
        }

        /// <summary>
        /// A spin starts only inside the ad callback, so the cooldown and the task trigger come
        /// after the ad reports back.
        /// </summary>
        private void OnClickWheel()
        {
            if (m_IsWheeling)
            {
                return;
            }

            CustomExtensions.PlayAd("PlayWheel", (click) =>
            {
                UpdateWheelCount();
                GoWheeling();

                // Stores the next allowed spin time as the current Unix seconds plus 90.
                // DoRemainColdTime then reads it back to lock the button.
                DataClassHandler<SydaTia.Game.GameData>.data.SetStampWheel(long.Parse(CustomExtensions.GetTimeStampUniSec()) + 90);
                DoRemainColdTime();

                // Signals the credit task system that a draw happened, so draw-count tasks can
                // advance.
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckDrawCount);
            }, "Reward0", "MainReward");
        }

        public void DoRemainColdTime()
        {
            // Any earlier countdown is cancelled first, so only one timer ever updates the text
            // and button.
            if (m_CancelID >= 0)
            {
                Timer.S.Cancel(m_CancelID);
                m_CancelID = -1;
            }

            m_LeftTimeTxt.gameObject.SetActive(true);
            m_BtnWheel.interactable = false;


            // Example: a stamp 90 seconds ahead gives leftSec 90. A stamp already past gives zero
            // or less, which unlocks at once below.
            int leftSec = (int)(DataClassHandler<SydaTia.Game.GameData>.data.GetStampWheel() - long.Parse(CustomExtensions.GetTimeStampUniSec()));
            m_LeftTimeTxt.text = DateFormatHelper.FormatTime(leftSec, false);

            if (leftSec <= 0)
            {
                Timer.S.Cancel(m_CancelID);
                m_CancelID = -1;
                m_LeftTimeTxt.gameObject.SetActive(false);
                m_BtnWheel.interactable = true;
                return;
            }
            
            // Repeats every 0.5 s and recomputes the remaining seconds from the stored stamp
            // rather than decrementing, so the display stays tied to real time. Once it reaches
            // zero the timer cancels itself and the button unlocks.
            m_CancelID = Timer.S.Post2Scale((v) =>
            {
                int remainSec = (int)(DataClassHandler<SydaTia.Game.GameData>.data.GetStampWheel() - long.Parse(CustomExtensions.GetTimeStampUniSec()));
                if (remainSec <= 0)
                {
                    Timer.S.Cancel(m_CancelID);
                    m_CancelID = -1;
                    m_LeftTimeTxt.gameObject.SetActive(false);
                    m_BtnWheel.interactable = true;
                }

                
                m_LeftTimeTxt.text = DateFormatHelper.FormatTime(remainSec, false);
            }, 0.5f, -1);
        }

        private void GoWheeling(bool free = true)
        {
            // Set before the tween starts and cleared only in OnComplete. OnClickBack and
            // OnClickWheel both test it.
            m_IsWheeling = true;
            float gap = 360f / m_WheelPiece;

            // The reward is decided before the spin. The tween is then aimed so the wheel lands on
            // this row.
            m_RewardId = TSingleton<CreditWheelMgr>.S.GetRandomTarId();

            Log.i(m_RewardId);

            float lastZ = m_TrsItemParent.eulerAngles.z;

            // Random.Range with ints excludes the upper bound, so the wheel makes 4 to 6 full
            // turns. Example: 6 rows, reward 2 → target 360k − 120 − 30 = 360k − 150. Item 2 sits
            // at 150, so its final angle is a whole number of turns, the same orientation an
            // unrotated item has.
            m_TrsItemParent.DORotate(new Vector3(0, 0, 360 * Random.Range(4,7) - m_RewardId * gap - m_Offset), 4.5f, RotateMode.FastBeyond360)
                .OnUpdate(() =>
                {
                    float curZ = m_TrsItemParent.eulerAngles.z;
                    float delta = 0;
                    if (curZ >= lastZ)
                    {
                        delta = curZ - lastZ;
                    }
                    else
                    {
                        delta = 360 - lastZ + curZ;
                    }

                    if (delta >= 35)
                    {
                        lastZ = m_TrsItemParent.eulerAngles.z;
                    }
                    
                })
                .OnComplete(() => 
                {
                    m_IsWheeling = false; 
                    OnWheelComplete();
                })
                .SetEase(Ease.InOutCubic);
        }

        /// <summary>
        /// Called only from the tween's OnComplete, after m_IsWheeling is cleared.
        /// </summary>
        private void OnWheelComplete()
        {
            SydaTia.Game.TDCreditWheel wheelData = SydaTia.Game.TDCreditWheelTable.dataList[m_RewardId];

            // Rows with amount zero or less grant nothing and show no interstitial. Only the
            // chance count is refreshed.
            if (wheelData.amount > 0)
            {
                SydaTia.Game.WheelRewardType rewardType = wheelData.type.GetStringEnum<SydaTia.Game.WheelRewardType>();
                switch (rewardType)
                {
                    case SydaTia.Game.WheelRewardType.Redpack:
                        // The red-pack amount comes from the coin table for the wheel scene, not
                        // from the row's amount, and is submitted to the server under
                        // "wheel_coin".
                        int amount = SydaTia.Game.PlayerInfoMgr.GetCoinByTable(SydaTia.Game.CoinScene.WheelRedPag);  
                        TSingleton<CreditServerMgr>.S.MissionSubmit("wheel_coin", amount);

                        break;
                    case SydaTia.Game.WheelRewardType.AnyBall:
                        
                        m_PopMsg.ShowMsg("266fe8", wheelData.tips);
                        // Ball rewards add the row's amount locally as extra chances, after a pop
                        // message showing the row's tips.
                        DataClassHandler<SydaTia.Game.GameData>.data.gamingData.AddAnyBallChance(wheelData.amount);
                        break;
                    case SydaTia.Game.WheelRewardType.ForceBall:
                        
                        m_PopMsg.ShowMsg("31c041", wheelData.tips);
                        DataClassHandler<SydaTia.Game.GameData>.data.gamingData.AddForceBallChance(wheelData.amount);
                        break;
                }

                // The interstitial ad follows any granted reward, whatever the type.
                AdDisplayer.Builder().SetPlacementID("MainInter").Show("CreditWheelInter");
            }

            
            UpdateWheelCount();

            
        }
    }
}
