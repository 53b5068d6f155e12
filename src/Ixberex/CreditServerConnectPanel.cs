/*
 * Shows a spinning loading panel while a withdrawal is in progress. It closes with a success
 * message when the withdraw-progress event arrives, or with a timeout message when the timer
 * posted on open fires. Both paths and a normal close stop the spin and cancel the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;
using DG.Tweening;

namespace Ixberex
{
	public class CreditServerConnectPanel : AbstractPanel
	{
		[SerializeField]
		private Image m_ImgLoading;

		private int m_TimeoutTimer = -1;

		protected override void OnUIInit()
		{
			
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			RegisterEvent(CreditEventID.OnCreditWithdrawProgressed, OnCreditWithdrawProgressed);
			// Adds 10 degrees every 0.2 seconds with incremental infinite loops, so the image
			// spins until DOKill.
			m_ImgLoading.transform.DORotate(Vector3.forward * 10, 0.2f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental);
			
			// Any timer left from an earlier open is cancelled first, so only one timeout is
			// pending.
			CleanTimer();
			m_TimeoutTimer = TMonoSingleton<Timer>.S.Post2Really(OnConnectTimeout, 10);
			
		}

		protected override void OnClose()
		{
			base.OnClose();
			m_ImgLoading.transform.DOKill();
			CleanTimer();
		}

		private void OnConnectTimeout(int count)
		{
			TSingleton<FloatMessage>.S.ShowMsg(TDCreditLanguageTable.GetFormat("WithdrawTimeout"));
			CleanTimer();
			CloseSelfPanel();
		}

		/// <summary>
		/// Only positive ids count as live timers; after cancelling, -1 marks that none is pending.
		/// </summary>
		private void CleanTimer()
		{
			if (m_TimeoutTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_TimeoutTimer);
				m_TimeoutTimer = -1;
			}
		}

		private void OnCreditWithdrawProgressed(int key, params object[] args)
		{
			TSingleton<FloatMessage>.S.ShowMsg(TDCreditLanguageTable.GetFormat("withdraw_succ"));
			m_ImgLoading.transform.DOKill();
			CleanTimer();
			CloseSelfPanel();   
		}
	}
}
