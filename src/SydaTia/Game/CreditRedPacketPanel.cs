/*
 * Shows a red packet's cash value beside a mixed ad view and submits the coins when the player
 * opens it. OnPanelOpen takes the coin count as its first argument, caps it, and displays it
 * converted to cash by today's withdraw ratio. The get button submits that count to the staged
 * combo-coin mission and closes the panel, and closing hides the ad.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class CreditRedPacketPanel : AbstractPanel
    {
        [SerializeField]
        Button m_GetButton;//拆红包的按钮
        [SerializeField]
        Text m_ValueTxt;//当前的现金数量
        [SerializeField]
        Button m_BackPanel;//退出面板
        [SerializeField]
        AdMixViewView m_ADView;
        int m_CoinCount;//本次领取的金币数量
        protected override void OnUIInit()
        {
            m_GetButton.onClick.AddListener(OnGetButtonClick);
            m_BackPanel.onClick.AddListener(CloseSelfPanel);
            m_ADView.BindAdInterface("RedPackMixView");
        }
        protected override void OnPanelOpen(params object[] args)
        {
            if(args==null || args.Length==0)
                return;
            m_CoinCount = (int)args[0];
            // Counts of 12000 or more become 11999, so 15000 is both shown and submitted as 11999.
            if (m_CoinCount>=12000)
                m_CoinCount = 11999;
            // The float cast keeps the fraction: 5000 coins at a ratio of 10000 show 0.5.
            m_ValueTxt.text = $"{(m_CoinCount/(float)DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio)}<size=35>元</size>";
            // The ad is placed at the view's absolute vertical anchored offset, measured from the
            // top.
            int yPos = Mathf.Abs((int)m_ADView.GetComponent<RectTransform>().anchoredPosition.y);
            m_ADView.ShowAd(0, yPos, TaurusXAdSdk.Api.AdPosition.Top);
        }
        private void OnGetButtonClick()
        {
            TSingleton<CreditServerMgr>.S.MissionSubmit(CreditUtils.GetStagedMissionId("combo_coin"), m_CoinCount,
                0, 1);
            CloseSelfPanel();
        }
        protected override void OnClose()
        {
            m_ADView.HideAd();
            base.OnClose();
        }
    }
}
