/*
 * A floating coin bubble that pops in and bobs. On the first click it submits its amount to the
 * server as the daily pop-coin mission and shrinks away. Show resets it for a new amount, and Hide
 * does nothing unless the bubble is showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditPopPrizeItemBase : WorldUIBindPos
	{
		[SerializeField] private Button m_BtnCoin;

		[SerializeField] private Text m_TxtGas;

		private bool m_Clicked;
		private int  m_Reward;

		private bool m_IsShowing;

		void Awake()
		{
			// Starts invisible at zero scale until Show is called.
			transform.localScale = Vector3.zero;
		}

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
			m_IsShowing = true;
			m_Reward    = count;
			m_Clicked   = false;
			m_TxtGas.text = $"+{count}";
            
			transform.localScale = Vector3.zero;
            
			// Killing the old tweens first stops an earlier bob or hide from fighting the new
			// pop-in.
			m_TxtGas.DOKill();
			transform.DOKill();
			m_TxtGas.DOFade(1, 0.05f);
			transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				// The bob starts only after the pop-in ends, and it loops until DOKill in Hide or
				// the next Show.
				transform.DOLocalMove(transform.localPosition + Vector3.up * 10, 1).SetLoops(-1, LoopType.Yoyo);
			});
		}

		public void Hide()
		{
			if (!m_IsShowing) return;
			m_IsShowing = false;
			transform.DOKill();
			transform.DOScale(Vector3.zero, 0.1f);
		}

		public void OnClickCoin()
		{
			// Blocks a second submission; only Show resets the flag.
			if (m_Clicked) return;

			m_Clicked = true;
			CreditServerMgr.S.MissionSubmit("daily_popcoin", m_Reward, 0, 1);
			
			Hide();
			DataAnalysisMgr.S.CustomEvent("PopPrizeClick", gameObject.name);
		}
	}
}
