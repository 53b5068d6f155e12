/*
 * Plays a prize pop-up: on open the image scales in, the coin items are given reward amounts and
 * random positions, and the image scales out again after a delay. A mix-view click triggers the
 * coin at m_PopCount - 1. The panel closes when the prop-collected window reports closed, and
 * closing hides every coin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Ixberex
{
	public class CreditPopPrizePanel : AbstractPanel
	{
		private int m_PopCount = 5;
		[SerializeField]
		private Image m_ImgShow;

		[SerializeField]
		private CreditPopPrizeItemBase[] m_Coins;

		protected override void OnUIInit()
		{
			
		}

		protected override void OnPanelOpen(params object[] args)
		{
            RegisterEvent(SDKEventID.OnMixViewViewClicked, OnMixViewViewClicked);
            RegisterEvent(CreditEventID.OnCreditGetPropClosed, OnGetPropClosed);
			
            // Killing earlier tweens first makes a reopen restart the pop-in from zero scale and
            // not fight an unfinished scale-out.
            m_ImgShow.transform.DOKill();
            m_ImgShow.transform.localScale = Vector3.zero;
            m_ImgShow.transform.DOScale(Vector3.one, 0.2f).OnComplete(delegate
            {
                for (int i = 0; i < m_Coins.Length; i++)
                {
                    // Every coin except the last gets a multiple of ten from RandomHelper.Range(1,
                    // 4) * 10 (a roll of 2 gives 20), passed through GetStagedRewardAmount, and a
                    // random y between -500 and -50.
                    if (i < m_Coins.Length - 1)
                    {
                        int addCount = RandomHelper.Range(1, 4) * 10;
                        m_Coins[i].Show(CreditUtils.GetStagedRewardAmount(addCount));
                        m_Coins[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(m_Coins[i].rectTransform().anchoredPosition.x, RandomHelper.Range(-500f, -50f));
                    }
                    else
                    {
                        // The last coin always gets the staged amount for 150 and sits low at y
                        // -680 with a random x in -200..200.
                        m_Coins[i].Show(CreditUtils.GetStagedRewardAmount(150));
                        m_Coins[i].rectTransform().anchoredPosition = new Vector3(RandomHelper.Range(-200f, 200f), -680);
                    }

                }
				// The image shrinks back 2.3 seconds after the layout, so it is fully visible for
				// that time.
				m_ImgShow.transform.DOScale(Vector3.zero, 0.2f).SetDelay(2.3f);
            });
		}

		protected override void OnClose()
		{
			base.OnClose();
			for (int i = 0; i < m_Coins.Length; i++)
			{
				m_Coins[i].Hide();
			}
		}

        private void OnMixViewViewClicked(int key, params object[] args)
		{
			// With m_PopCount at 5 this clicks m_Coins[4], so the array needs at least five
			// entries.
			m_Coins[m_PopCount-1].OnClickCoin();
		}

        private void OnGetPropClosed(int key, params object[] args)
		{
			CloseSelfPanel();
		}

		/// <summary>
		/// On screens taller than twice their width (2436x1125 gives 2.17), y is first lowered by
		/// the panel root's top offset. It is then scaled by screen width over reference width and
		/// truncated: y -500, width 1080, reference 720 gives -750.
		/// </summary>
		private float AppropDifferScreenY(float y)
		{
			// ios适配层级遮挡问题
			if (Screen.height * 1.0f / Screen.width > 2.0f)
			{
				RectTransform panelRootRect = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.GetComponent<RectTransform>();
				y -= (int)panelRootRect.offsetMax.y;
			}
			CanvasScaler scaler = TMonoSingleton<UIMgr>.S.uiRoot.rootCanvas.GetComponent<CanvasScaler>();
			
			float ratio = Screen.width * 1.0f / scaler.referenceResolution.x;
			return (int)(y * ratio);
		}
	}
}
