/*
 * Collectable coin shown in world space. Show pops it in and then bobs it 20 units up and back
 * forever. A click submits its reward once and recycles it. Hide stops its tweens before returning
 * it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
	public class WorldUI_PopCoin : WorldUIBindPos 
	{
        [SerializeField] private Button m_BtnCoin;

        bool m_Clicked = false;

        int m_Reward;


        private void Awake()
        {
            transform.localScale = Vector3.zero;

        }
        /// <summary>
        /// Listeners are added on enable and all removed on disable, so a pooled coin reused many
        /// times still holds a single click handler.
        /// </summary>
        void OnEnable()
        {
            m_BtnCoin.onClick.AddListener(OnClickCoin);
        }

        void OnDisable()
        {
            m_BtnCoin.onClick.RemoveAllListeners();
        }

        public void Show(int count)
        {
            m_Reward = count;

            m_Clicked = false;
            transform.localScale = Vector3.zero;  
            transform.DOKill();
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate ()
            {
                transform.DOLocalMove(transform.localPosition + Vector3.up * 20f, 1f).SetLoops(-1,LoopType.Yoyo);
            });
        }

        public void Hide()
        {
            transform.DOKill();
            GameObjectPoolMgr.S.Recycle(gameObject);
        }

        private void OnClickCoin()
        {
            // This flag blocks a second submission before the coin is recycled, and Show clears it
            // when the coin is reused.
            if (m_Clicked)
                return;
            m_Clicked = true;          
            CreditServerMgr.S.MissionSubmit(CreditUtils.GetStagedMissionId("daily_dropcoin"), m_Reward);
            DropCoinMgr.S.AddDropGetCount(this); 
            Hide();
        }

    }

}
