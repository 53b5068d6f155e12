/*
 * Fills one leaderboard row. The top three indices get medal sprites with the rank number hidden,
 * and later rows get a frame and show index + 1. A null entry shows a placeholder name and value
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditRankItemBase : IUListItemView
	{
		[SerializeField] private Image m_ImgIcon;
		[SerializeField] private Text  m_TxtRank;
		[SerializeField] private Text  m_TxtName;
		[SerializeField] private Text  m_TxtValue;

		public void SetItem(Ixberex.AbstractPanel panel, int index , CreditRankPanel.RankData data)
		{
			switch (index)
			{
				case 0:
					m_ImgIcon.sprite = panel.FindSprite("rank1");
					break;
				case 1:
					m_ImgIcon.sprite = panel.FindSprite("rank2");
					break;
				case 2:
					m_ImgIcon.sprite = panel.FindSprite("rank3");
					break;
				default:
					m_ImgIcon.sprite = panel.FindSprite("RankPanel_kuang");
					break;
			}
			m_ImgIcon.SetNativeSize();
			
			// The index is 0-based, so index 3 shows rank 4, the first row whose number is
			// visible.
			m_TxtRank.text = (index + 1).ToString();
			m_TxtRank.gameObject.SetActive(index>2);
			
			if (data != null)
			{
				// Guest prefixes in names are swapped for another word before display.
				m_TxtName.SetTextWithEllipsis(data.name.Replace("游客","用户"));
				m_TxtValue.text = data.value;
			}
			else
			{
				m_TxtName.text          = "虚位以待";
				m_TxtValue.text         = "0";
			}
		}
	}
}
