/*
 * Shows one jackpot reward's icon and description from its config row, and in test mode keeps
 * debug labels of how often it was drawn. Init has to run before GetData or the test handler,
 * because both read the row it loads. Test items listen for the refresh event that CreditDrawGroup
 * sends with each drawn reward id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditDrawItemBase : MonoBehaviour
	{
		[SerializeField] private Image m_ImgIcon;
		[SerializeField] private Text  m_TxtDes;

		private SydaTia.Game.TDCreditJackpotItem m_Conf        = null;
		/// <summary>
		/// Counts the draws of this item seen by this instance in test mode; it is never saved.
		/// </summary>
		private int                               m_CurDrawTime = 0;

		#region 示例

		[SerializeField] private GameObject testRoot;
		[SerializeField] private Text       m_TextCount;
		[SerializeField] private Text       m_TextCurTime;
		[SerializeField] private Text       m_TextSaveTime;

		#endregion

		public void Init(Ixberex.AbstractPanel panel, int _rwdId, bool _isTest = false)
		{
			m_Conf           = SydaTia.Game.TDCreditJackpotItemTable.GetData(_rwdId);
			m_ImgIcon.sprite = panel.FindSprite(m_Conf.rwdIcon);
			m_TxtDes.text    = m_Conf.des;
			// Sized after the sprite is set so that the image matches the new icon.
			m_ImgIcon.SetNativeSize();
			CheckSetTest(_isTest);
		}

		public SydaTia.Game.TDCreditJackpotItem GetData()
		{
			return m_Conf;
		}


		#region 示例代码

		private void CheckSetTest(bool _istest)
		{
			if (_istest)
			{
				testRoot.SetActive(true);
				// Unregistering first stops repeated Init calls from adding the handler twice.
				EventSystem.S.UnRegister(CreditEventID.CreditRefreshDrawTestDatas, TestCreditRefreshDrawTestDatas);
				EventSystem.S.Register(CreditEventID.CreditRefreshDrawTestDatas, TestCreditRefreshDrawTestDatas);
			}
			else
			{
				EventSystem.S.UnRegister(CreditEventID.CreditRefreshDrawTestDatas, TestCreditRefreshDrawTestDatas);
				testRoot.SetActive(false);
			}
		}

		private void TestCreditRefreshDrawTestDatas(int key, params object[] para)
		{
			// Every item refreshes its labels on each event, but only the item whose id matches
			// the drawn id adds to its count.
			if (int.Parse(para[0].ToString()) == m_Conf.id)
			{
				m_CurDrawTime++;
			}

			SydaTia.Game.CreditJackpotData jackpotData = SydaTia.Game.CreditJackpotData.data;
			PropertyType type = m_Conf.type.GetStringEnum<PropertyType>();
			switch (type)
			{
				case PropertyType.Coin:
					m_TextCount.text    = "";
					m_TextSaveTime.text = "";
					break;
				case PropertyType.CoinBagPiece:
					m_TextCount.text    = "当前获得数量:" + jackpotData.m_TotalCoinsChip.ToString("0.00");
					m_TextSaveTime.text = "";
					break;
				case PropertyType.IphonePiece:
					m_TextCount.text    = "当前获得数量:" + jackpotData.m_PhoneChip.ToString("0.00");
					// Indexes the save data's draw records by this item's id. Types with no case
					// here, such as the TV pieces, keep their earlier count labels.
					m_TextSaveTime.text = "存档数量:" + jackpotData.GetDrawItemData()[m_Conf.id].m_DrawNum;
					break;
				case PropertyType.IphoneSuperPiece:
					m_TextCount.text    = "当前获得数量:" + jackpotData.m_SuperPhoneChip.ToString("0.00");
					m_TextSaveTime.text = "存档数量:" + jackpotData.GetDrawItemData()[m_Conf.id].m_DrawNum;
					break;
			}

			m_TextCurTime.text = "当前抽到次数:" + m_CurDrawTime;
		}

		#endregion
	}
}
