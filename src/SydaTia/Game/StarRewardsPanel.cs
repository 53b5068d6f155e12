/*
 * Reward popup. On opening it rolls a count and one of two ball kinds and shows the matching icon
 * and count. Clicking Get grants that many chances of the rolled kind.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class StarRewardsPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnGet;
        [SerializeField]
        private Image m_ImgRewards;
        [SerializeField]
        private Text m_TxtRewardsNum;

        private int num;
        private int type;

        private ResLoader m_Loader;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnGet.onClick.AddListener(OnClickClose);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen();

            num = RandomHelper.Range(5, 11);
            type = RandomHelper.Range(0, 2);
            m_ImgRewards.sprite = FindSprite(type == 0 ? "MainGame_btn_any" : "MainGame_btn_Force", false);
            m_TxtRewardsNum.text = "×" + num.ToString();
        }
        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();

            CloseSelfPanel();
        }


        private void OnClickClose()
        {
            CloseSelfPanel();
            // The fields still hold the rolled values after CloseSelfPanel, so the grant matches
            // what was shown. Type 0 adds any-ball chances and any other value adds force-ball
            // chances.
            if (type == 0)
            GameData.data.gamingData.AddAnyBallChance(num);
            else
                GameData.data.gamingData.AddForceBallChance(num);
        }
    }

}
