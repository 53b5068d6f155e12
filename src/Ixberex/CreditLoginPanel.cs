/*
 * Offers login or guest entry, both allowed only after the agreement toggle is on, and opens the
 * policy pages in the browser. Success is reported through the static OnLoginCallBack: the login
 * button starts a Wechat login and forwards the id from the logged-in event, while guest entry
 * reports null.
 */
namespace Ixberex
{
	using SydaTia.Game;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class CreditLoginPanel : AbstractPanel
	{
		[SerializeField] Button m_BtnLogin = null;
		[SerializeField] Toggle m_ToggleAgree = null;

		[SerializeField] Button m_BtnTouristLogin = null;
		[SerializeField] Button m_BtnPrivacy = null;
		[SerializeField] Button m_BtnAccount = null;
		[SerializeField] Button m_BtnUser = null;

		/// <summary>
		/// Static, so subscribers are shared by every instance of the panel and stay attached until
		/// they remove themselves.
		/// </summary>
		public static event Action<string> OnLoginCallBack;

        protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnLogin.onClick.AddListener(OnBtnLoginClick);
			m_BtnTouristLogin.onClick.AddListener(OnBtnTouristClick);
			m_BtnPrivacy.onClick.AddListener(OnBtnPrivacyClick);
			m_BtnUser.onClick.AddListener(OnBtnUserClick);

			// The account-agreement button is optional in the prefab, so its listener is added
			// only when it is assigned.
			if (m_BtnAccount != null)
			{
				m_BtnAccount.onClick.AddListener(OnBtnUserAccount);
			}
		}

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserWechatLogined, OnCreditUserWechatLogined);

            // The privacy panel is opened as a dependent of this panel, alongside it.
            OpenDependPanel<CreditUI>(CreditUI.CreditPrivacyPanel, 2);
        }

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnCreditUserWechatLogined(int key, params object[] args)
		{
			// Only the first event argument is forwarded, as a string; the event is ignored when
			// no subscriber is attached.
			if (args != null && args.Length > 0 && OnLoginCallBack != null)
			{
				OnLoginCallBack(args[0].ToString());
			}
		}

		private void OnBtnUserClick()
		{
			Application.OpenURL(CreditHttpConfig.userAgreement);
		}

		private void OnBtnPrivacyClick()
		{
			Application.OpenURL(CreditHttpConfig.privacyAgreement);
		}

		private void OnBtnUserAccount()
		{
			Application.OpenURL(CreditHttpConfig.cooperAgreement);
		}

		private void OnBtnTouristClick()
		{
			if (m_ToggleAgree.isOn)
			{
				if (OnLoginCallBack != null)
				{
					OnLoginCallBack(null);
				}
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg("请先阅读并同意隐私权政策和用户协议");
			}
		}

		private void OnBtnLoginClick()
		{
			if (m_ToggleAgree.isOn)
			{
				// Login only starts here; the result comes back through the logged-in event
				// handled above.
				TSingleton<WeShareMgr>.S.Login(LoginType.Wechat);
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg("请先阅读并同意隐私权政策和用户协议");
			}
		}
	}
}
