/*
 * Draws one day of the sign-in strip and handles its normal and ad sign buttons. SetView takes the
 * day from the index and compares it with the saved signId, the index of the next day to sign.
 * Earlier days show as signed, that day is signable if today's sign is not yet taken, and later
 * days are locked. A remote flag together with a missing "day2getmoney" PlayerPrefs key turns day
 * 2 into a cash-draw day, and signing it sets the key, which ends that mode. Day 7 and the special
 * day 2 sign locally and open the slot panel; other days submit a sign mission to the server.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditSignItemBase : MonoBehaviour
	{
		[SerializeField] private Image  m_ImgCheck;
		[SerializeField] private Button m_BtnSign;
		[SerializeField] private Button m_BtnADSign;
		[SerializeField] private Text   m_TxtPrize;
		[SerializeField] private Text   m_TxtDays;

		[SerializeField] private Image m_ImgADBubble;
		[SerializeField] private Image m_ImgNextBubble;

		[SerializeField] private Image m_Imgbg;

		[SerializeField] private Text m_TxtDoPrize;

		/// <summary>
		/// The 1-based day of this item, index + 1.
		/// </summary>
		private int  m_Day;

		private SydaTia.Game.TDCreditSign m_Conf;

		private bool     m_AdSigned;
		private ResLoader loader;

		private void OnEnable()
		{
			m_BtnSign.onClick.AddListener(OnBtnSignClick);
			m_BtnADSign.onClick.AddListener(OnBtnAdSignClick);
		}

		private void OnDisable()
		{
			m_BtnSign.onClick.RemoveAllListeners();
			m_BtnADSign.onClick.RemoveAllListeners();
		}

		public void SetView(int index, ResLoader resLoader)
		{
			m_Day = index + 1;
			
			loader = resLoader;
			
			// Loaded once, so later SetView calls with another index keep the first row.
			if (m_Conf == null)
				m_Conf = SydaTia.Game.TDCreditSignTable.GetData(m_Day);

			// A positive server value overrides the config coin count; for example, server 0 and
			// config 50 shows 50.
			int val = CreditTaskMgr.S.GetSignServerValue(m_Conf.serverID) > 0
				? CreditTaskMgr.S.GetSignServerValue(m_Conf.serverID)
				: m_Conf.coinsCount;

			m_TxtPrize.text = m_Day == 7 ? "抽现金" : $"{val}";
			m_TxtDoPrize.text = m_Day == 7 ? "抽现金" : $"{val}";
			m_ImgNextBubble.gameObject.SetActive(index == CreditLocalData.data.signData.signId);

			// In day-2 cash mode, day 2 gets the cash-draw text, special sprites and a hidden
			// prize box. Outside that mode, day 2 gets the regular sprites back.
			if (CreditRemoteConfMgr.S.day2Handler.isOpenDay2&&!PlayerPrefs.HasKey("day2getmoney"))
			{
				if (m_Day == 2)
				{
					m_TxtPrize.text = "抽现金";
					m_TxtDoPrize.text = "抽现金";
					m_TxtDoPrize.transform.parent.gameObject.SetActive(false);
					m_ImgCheck.sprite=loader.FindSprite("taskSpritesData","boxdi2");
					m_Imgbg.sprite=loader.FindSprite("taskSpritesData","boxdi");
				}
			}else if (m_Day==2)
			{
				
				m_TxtDoPrize.transform.parent.gameObject.SetActive(true);
				m_ImgCheck.sprite=loader.FindSprite("taskSpritesData","signyuan");
				m_Imgbg.sprite=loader.FindSprite("taskSpritesData","signyuan");
			}

			if (index < CreditLocalData.data.signData.signId)
			{
				SetSignState(true, false);
			}
			else if (index == CreditLocalData.data.signData.signId)
			{
				// Only the current day reports its state, sending listeners whether it can be
				// signed and what its prize value is.
				bool isSignAble = !CreditLocalData.data.signData.isGetDaily();
				EventSystem.S.Send(CreditEventID.OnCreditSignChecked, isSignAble, index);
				SetSignState(false, isSignAble);
				EventSystem.S.Send(CreditEventID.OnUpdateSignNext, val);
			}
			else
			{
				SetSignState(false, false);
			}
		}

		private void OnBtnSignClick()
		{
			// Only the current day, not yet signed today, can sign. Other clicks may only show a
			// day-2 or day-7 cash tip while day-2 mode is on.
			if (m_Day - 1 == CreditLocalData.data.signData.signId)
			{
				if (CreditLocalData.data.signData.isGetDaily())
				{
					if (CreditRemoteConfMgr.S.day2Handler.isOpenDay2&&!PlayerPrefs.HasKey("day2getmoney"))
					{
						if (m_Day == 2)
						{
							FloatMessage.S.ShowMsg("明日可参与现金抽奖");
						}
						if (m_Day == 7)
						{
							FloatMessage.S.ShowMsg("每7日可参与现金抽奖");
						}
					}
					return;
				}
			}
			else
			{
				if (CreditRemoteConfMgr.S.day2Handler.isOpenDay2&&!PlayerPrefs.HasKey("day2getmoney"))
				{
					if (m_Day == 2)
					{
						FloatMessage.S.ShowMsg("明日可参与现金抽奖");
					}
					if (m_Day == 7)
					{
						FloatMessage.S.ShowMsg("每7日可参与现金抽奖");
					}
				}
				return;
			}

			// The server timestamp gets three zeros appended before conversion and is shifted by 8
			// hours. Only its day of year is compared with the local clock's, and a mismatch
			// refuses the sign with a tip.
			var timestamp = CreditServerMgr.S.ServerTimestamp + "000";
			var serverDate = timestamp.GetTimeFromTimestamp();
			serverDate = serverDate.AddHours(8);
			var serverDayOfYear = serverDate.DayOfYear;
			var nowDayOfYear = DateTime.Now.DayOfYear;
			if (!serverDayOfYear.Equals(nowDayOfYear))
			{
				FloatMessage.S.ShowMsg("请检查本地时间是否正常！");
				return;
			}
			// Day 7, and day 2 in cash mode, sign locally and open the slot panel with the day
			// number. Other days submit "sign_" plus the 1-based day; for example, signId 2
			// submits "sign_3".
			if (m_Day == 7)
			{
				CreditLocalData.data.signData.DoSign();
				EventSystem.S.Send(CreditEventID.OnCreditDoSign);

				UIMgr.S.OpenPanel(SydaTia.Game.UIID.SlotPanel, 7);
			}
			else if (CreditRemoteConfMgr.S.day2Handler.isOpenDay2&&!PlayerPrefs.HasKey("day2getmoney"))
			{
				if (m_Day==2)
				{
					CreditLocalData.data.signData.DoSign();
					EventSystem.S.Send(CreditEventID.OnCreditDoSign);

					UIMgr.S.OpenPanel(SydaTia.Game.UIID.SlotPanel, 2);

					// Setting the key ends day-2 cash mode for every later SetView and click.
					PlayerPrefs.SetInt("day2getmoney",1);
				}
				else
				{
					CreditServerMgr.S.MissionSubmit($"sign_{CreditLocalData.data.signData.signId + 1}");
				}
			}
			else
			{
				CreditServerMgr.S.MissionSubmit($"sign_{CreditLocalData.data.signData.signId + 1}");
			}

			//数据埋点
			DataAnalysisMgr.S.SatoriEvt_CheckIn(m_Day.ToString());

			// Swaps to the ad-sign look at once, without waiting for a new SetView.
			UpdateBtn();
		}

		private void OnBtnAdSignClick()
		{
			// Matches the item whose 1-based day equals signId, which is index signId - 1, the
			// last day SetView shows as signed. The click is refused once the ad sign has been
			// used.
			if (m_Day == CreditLocalData.data.signData.signId)
			{
				if (CreditLocalData.data.hasADSign == 1)
				{
					return;
				}
			}
			else
			{
				return;
			}

			// The callback ignores the ad result and grants the ad sign whenever it runs.
			CustomExtensions.PlayAd("ad_sign_video", result =>
			{
				CreditLocalData.data.GetADSign();
				CreditServerMgr.S.MissionSubmit($"ad_check_{CreditLocalData.data.signData.signId}");
				DataAnalysisMgr.S.CustomEvent($"ad_sign_{m_Day}");
				UpdateBtn();
			}, "Reward0", "MainReward");
		}

		private void SetSignState(bool isSigned, bool isSignAble)
		{
			// Three looks: signable, signed with the ad sign still open, or plain.
			if (isSignAble)
			{
				m_BtnSign.enabled = true;
				m_BtnADSign.gameObject.SetActive(false);
				m_ImgADBubble.gameObject.SetActive(false);
				
				m_Imgbg.enabled = true;
				m_ImgCheck.gameObject.SetActive(false);
			}
			else if (CreditLocalData.data.hasADSign == 0 && m_Day == CreditLocalData.data.signData.signId &&
			         isSigned) //今日已签需广告签到
			{
				m_BtnSign.enabled = false;
				m_BtnADSign.gameObject.SetActive(true);
				
				m_ImgADBubble.gameObject.SetActive(true);
				
				m_Imgbg.enabled = false;
				m_ImgCheck.gameObject.SetActive(false);
			}
			else
			{
				m_Imgbg.enabled = true;
				m_ImgCheck.gameObject.SetActive(true);
				m_BtnADSign.gameObject.SetActive(false);
				
				m_ImgADBubble.gameObject.SetActive(false);
			}

			// In day-2 cash mode the day-2 item hides its ad and check parts, and when it is next
			// to sign and signable it shakes in a loop.
			if (CreditRemoteConfMgr.S.day2Handler.isOpenDay2&&!PlayerPrefs.HasKey("day2getmoney") && m_Day == 2)
			{
				
				if (m_Day == CreditLocalData.data.signData.signId + 1 && isSignAble)
				{
					m_Imgbg.transform.DOKill();
					m_Imgbg.transform.DOPunchPosition(Vector3.one,0.2f,5,1).SetLoops(-1);
				}
			
				m_BtnADSign.gameObject.SetActive(false);
				m_ImgADBubble.gameObject.SetActive(false);
				m_ImgCheck.gameObject.SetActive(false);
			}
			
			// Stops the day-2 shake once that day is not signable.
			if (m_Day==2&&!isSignAble)
			{
				m_Imgbg.transform.DOKill();
			}
			
			m_BtnSign.interactable = !isSigned;
			// Whatever the branches above chose, the check mark ends up following isSigned, and a
			// signed day's button is not interactable.
			m_ImgCheck.gameObject.SetActive(isSigned);
			m_TxtDays.text = isSigned ? "已签" : isSignAble ? "可签" : $"{m_Day}天";
			// Signed days dim the prize text to half alpha.
			m_TxtPrize.color = new Color(m_TxtPrize.color.r, m_TxtPrize.color.g, m_TxtPrize.color.b,
				isSigned ? 0.5f : 1f);
		}


		private void UpdateBtn()
		{
			// Acts only after today's sign is taken; otherwise the view is left as it is.
			if (CreditLocalData.data.signData.isGetDaily())
			{
				if (CreditLocalData.data.hasADSign == 0 && m_Day == CreditLocalData.data.signData.signId)//今日已签需广告签到
				{
					m_BtnSign.enabled = false;
					m_BtnADSign.gameObject.SetActive(true);
				
					m_ImgADBubble.gameObject.SetActive(true);
				
					m_Imgbg.enabled = false;
					m_ImgCheck.gameObject.SetActive(false);
				}
				else
				{
					m_Imgbg.enabled = true;
					m_ImgCheck.gameObject.SetActive(true);
					m_BtnADSign.gameObject.SetActive(false);
				
					m_ImgADBubble.gameObject.SetActive(false);
				}
			}
		}
	}
}
