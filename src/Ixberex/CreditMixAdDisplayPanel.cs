/*
 * Shows a panel that subscribes to the mix-view click event on each open and closes itself when
 * that event arrives or when the back button is pressed; the first open argument, if present, is
 * passed on to ShowAd as a bool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditMixAdDisplayPanel : AbstractPanel
	{
		[SerializeField]
		private Button m_BtnBack;

		[SerializeField]
		private AdMixViewView m_AdView;

		[SerializeField]
		private AdMixViewView m_FakeAdView;

		private string m_MixViewName = "FullscreenMixView";
		private string m_FakeMixViewName = "FakeFullscreenMixView";

		private AdMixViewView m_CurView;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnBack.onClick.AddListener(OnClickBack);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			RegisterEvent(SDKEventID.OnMixViewViewClicked, OnMixViewViewClicked);
			// The first argument is read only when arguments were passed, and it must be a bool or
			// the cast throws.
			if (null != args && args.Length > 0)
			{
				ShowAd((bool)args[0]);
			}
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void ShowAd(bool showFake)
		{
		}

		private void OnClickBack()
		{
			CloseSelfPanel();
		}

		/// <summary>
		/// Any mix-view click event closes the panel, whatever its key or parameters.
		/// </summary>
		private void OnMixViewViewClicked(int key, params object[] param)
		{
			CloseSelfPanel();
		}
	}
}
