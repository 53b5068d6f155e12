using System;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Platform login before the game starts: a new player agrees to the privacy terms and logs in
	/// on CreditLoginPanel, through WeChat or as a guest; a player who has logged in before goes
	/// straight on. GameMgr hands the WeChat code to CreditServerMgr.InitUserInfo.
	/// </summary>
	public class PlatformLoginMgr : TMonoSingleton<PlatformLoginMgr>
	{
		private const string LOGIN_KEY = "platform_login_done";

		private Action m_OnFinish;

		/// <summary>
		/// The WeChat authorisation code of this login; null for a guest or a returning player.
		/// </summary>
		public string loginCode { get; private set; }

		public void InitPlatformLogin(Action onFinish)
		{
			if (PlayerPrefs.HasKey(LOGIN_KEY))
			{
				onFinish();
				return;
			}
			m_OnFinish = onFinish;
			CreditLoginPanel.OnLoginCallBack += OnLoginCallBack;
			TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditLoginPanel);
		}

		private void OnLoginCallBack(string code)
		{
			CreditLoginPanel.OnLoginCallBack -= OnLoginCallBack;
			loginCode = code;
			PlayerPrefs.SetInt(LOGIN_KEY, 1);
			TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(CreditUI.CreditLoginPanel);
			m_OnFinish();
		}
	}
}
