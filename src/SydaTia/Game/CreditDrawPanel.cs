/*
 * Runs a daily egg-catching draw: a click plays a Spine catch animation, reveals a random egg
 * halfway through, and collects the drawn reward when the animation ends. Opening the panel shows
 * the shared mask panel, subscribes to draw-complete events that refresh the remaining-count text,
 * and resets to the idle animation. DoDraw sets m_Drawing and ResetDraw clears it; while it is
 * set, the close button, the back key and the draw button do nothing. Two timer ids track the
 * halfway reveal and the end-of-draw callback, so a new draw can cancel any pending ones.
 */
namespace SydaTia.Game
{
    using Ixberex;
    using System.Collections.Generic;
    using TaurusXAdSdk.Api;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreditDrawPanel : AbstractPanel
    {
        [SerializeField] private Spine.Unity.SkeletonGraphic m_SpineGraph;
        [SerializeField] private Image m_ImgEgg;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnDraw;
        [SerializeField] private Text m_TxtLeft;
        
        private int m_DrawId;
        private bool m_Drawing;
        /// <summary>
        /// Maps indices 0 to 3 to sprite names for FindSprite; the reveal picks one of them by a
        /// random index.
        /// </summary>
        private Dictionary<int, string> m_DictEggColors;
        /// <summary>
        /// -1 means no timer is pending; only positive ids are cancelled before a new timer is
        /// posted.
        /// </summary>
        private int m_DrawTimer = -1;
        private int m_DrawRewardTimer = -1;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDraw.onClick.AddListener(OnClickDraw);
            m_DictEggColors = new Dictionary<int, string>()
            {
                { 0, "紫" },
                { 1, "金" },
                { 2, "红" },
                { 3, "蓝" },
            };
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            RegisterEvent(CreditEventID.OnDrawComplete, UpdateDrawInfo);
            ResetDraw();
            UpdateDrawInfo(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnClickClose()
        {
            if (m_Drawing)
            {
                return;
            }
            CloseSelfPanel();
        }

        private void OnClickDraw()
        {
            // Nothing happens while a draw is running or once the daily count has reached zero.
            if (m_Drawing || DataClassHandler<CreditLocalData>.data.drawData.dailyCount <= 0)
            {
                return;
            }
            // While the daily count is above the limit minus 4, the draw runs at once; otherwise a
            // rewarded ad plays first and DoDraw runs as its callback. With a limit of 10, counts
            // 10 down to 7 skip the ad and counts 6 down to 1 need it.
            if (DataClassHandler<CreditLocalData>.data.drawData.dailyCount > TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT")-4)
            {
                DoDraw();
                return;
            }
            CustomExtensions.PlayAd("DoDraw", DoDraw, "Reward0", "MainReward");
        }

        private void DoDraw(bool click = false)
        {
            m_Drawing = true;
            // The animation's duration drives both timers: the egg appears at half of it and the
            // reward is collected at its end.
            Spine.Animation anim = m_SpineGraph.Skeleton.Data.FindAnimation("catch");
            m_SpineGraph.AnimationState.SetAnimation(0, "catch", false);
            if (m_DrawTimer > 0)
                TMonoSingleton<Timer>.S.Cancel(m_DrawTimer);
            m_DrawTimer = TMonoSingleton<Timer>.S.Post2Scale((count) =>
            {
                // After the egg is shown, the callback cancels its own timer id and sets the field
                // back to -1.
                m_ImgEgg.sprite = FindSprite(m_DictEggColors[RandomHelper.Range(0, m_DictEggColors.Count)], false);
                m_ImgEgg.gameObject.SetActive(true);
                // The target id chosen here is the one OnDrawOver redeems.
                m_DrawId = TSingleton<CreditDrawMgr>.S.GetRandomTarId();
                TMonoSingleton<Timer>.S.Cancel(m_DrawTimer);
                m_DrawTimer = -1;
            }, anim.Duration / 2f);
            if (m_DrawRewardTimer > 0)
                TMonoSingleton<Timer>.S.Cancel(m_DrawRewardTimer);
            m_DrawRewardTimer = TMonoSingleton<Timer>.S.Post2Scale(OnDrawOver, anim.Duration);
        }

        private void OnDrawOver(int count)
        {
            // Collects only while a draw is in progress, then returns the panel to idle so it can
            // draw or close again.
            if (m_Drawing)
            {
                TSingleton<CreditDrawMgr>.S.GetDrawReward(m_DrawId);
                ResetDraw();
                TMonoSingleton<Timer>.S.Cancel(m_DrawRewardTimer);
                m_DrawRewardTimer = -1;
            }
        }

        private void ResetDraw()
        {
            m_Drawing = false;
            m_ImgEgg.gameObject.SetActive(false);
            m_SpineGraph.AnimationState.SetAnimation(0, "idle", true);
        }

        private void UpdateDrawInfo(int key, params object[] args)
        {
            // Runs with key 0 when the panel opens and again on each draw-complete event, and
            // always reads the current daily count.
            m_TxtLeft.text = string.Format("剩余{0}次", DataClassHandler<CreditLocalData>.data.drawData.dailyCount);
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickClose();
            // The back key follows the close button's rule and is consumed either way.
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
