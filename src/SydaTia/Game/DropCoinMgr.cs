/*
 * Uses a scaled-time timer to ask BallMgr to show a red ball, and stops that timer and hides
 * tracked coins once the drop bonus count reaches the configured maximum or an OnDropMax event
 * arrives.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class DropCoinMgr : TSingleton<DropCoinMgr>
	{
		int m_DropMaxCount = 20;

		int m_DropTimer = -1;

		int m_LimitInScreen = 3;

		List<WorldUI_PopCoin> m_Coins = new List<WorldUI_PopCoin>();

		public void Init()
		{
			m_DropTimer = TMonoSingleton<Timer>.S.Post2Scale(OnDropCoin,
				TDCreditConstTable.GetKeyInt("DAILY_DROP_DELAY"), -1);

			TSingleton<EventSystem>.S.Register(EventID.OnDropMax, OnDropMax);

			m_DropMaxCount = TDCreditConstTable.GetKeyInt("DAILY_DROP_COUNT");
		}

		private void OnDropCoin(int count)
		{
			// Skipped while m_LimitInScreen or more coins are tracked.
			if (m_Coins.Count >= m_LimitInScreen)
			{
				return;
			}
			if (!CustomExtensions.GetSDKChannel().Equals("taptap")) //taptap限制不能弹出红包
			{
				if (!TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask) {
					TMonoSingleton<BallMgr>.S.ShowRedBall();
				}
			}

		}

		public void AddDropGetCount(WorldUI_PopCoin coin)
		{
			DataClassHandler<CreditLocalData>.data.DoDropBonus();
			if (coin != null && m_Coins.Contains(coin))
			{
				m_Coins.Remove(coin);
			}
			// Each collected drop counts toward the bonus total; reaching DAILY_DROP_COUNT shuts
			// drops down.
			if (DataClassHandler<CreditLocalData>.data.dropBonusCount >= m_DropMaxCount)
			{
				OnDropMax(0);
			}
		}

		private void OnDropMax(int key, params object[] args)
		{
			// The id is set back to -1, so a later call does not cancel it again.
			if (m_DropTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_DropTimer);
				m_DropTimer = -1;
			}

			for (int i = 0; i < m_Coins.Count; i++)
			{
				if (m_Coins[i] != null)
				{
					m_Coins[i].Hide();
				}
			}
			m_Coins.Clear();
		}
	}
}
