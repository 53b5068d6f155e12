/*
 * Runs one jackpot draw at a time over a ring of reward items and grants its result, and also
 * holds a prize panel that is gated on phone chips. Init registers the panel events and binds the
 * items. StartDraw picks a reward id, stores the caller's callback and animates the cover image,
 * and EndDraw then grants the reward by type. Piece rewards are granted locally and close the draw
 * at once. Coin rewards go to the server and close only when AddCoinReward gets the confirmation
 * or when OnCreditRequestTimeout fires. m_Callback is the shared "draw finished" hook, which
 * CallBack runs and then clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditDrawGroup : MonoBehaviour
	{
		[SerializeField] private List<CreditDrawItemBase>                 m_RwdItemList = new List<CreditDrawItemBase>();
		[SerializeField] private Image                                    m_CoverImg;
		/// <summary>
		/// True while no draw is running. StartDraw clears it, EndDraw sets it again, and
		/// IsDrawStop reports it.
		/// </summary>
		private                  bool                                     m_DrawStop    = true;
		private                  int                                      m_RwdId;
		/// <summary>
		/// Divisor that ResetChooseList uses to decide how many items the cover steps over at the
		/// end of the animation.
		/// </summary>
		private const            int                                      REWARD_TOTAL_NUM = 8;
		/// <summary>
		/// Holds the first (m_RwdId + 1) % REWARD_TOTAL_NUM item transforms; only its count is
		/// read, by the last loop of CoverImgMove.
		/// </summary>
		private List<Transform>                                           m_ChooseList  = new List<Transform>();
		private                  Action                                   m_Callback;
		private                  SydaTia.Game.CreditJackpotData          m_SaveData;
		private                  Ixberex.AbstractPanel                      m_ParentPanel;
		private                  bool                                     m_IsTest;
		/// <summary>
		/// Id of the coin polling timer, kept so that a new coin draw or AddCoinReward can cancel
		/// it; 0 means none has been started.
		/// </summary>
		private                  int                                      m_CoinRwdTimerId = 0;
		/// <summary>
		/// Set when the poll opened the network tip, so CloseNetTip closes only a tip this group
		/// opened.
		/// </summary>
		private bool m_IsOpenNetTip;

		public void Init(Ixberex.AbstractPanel _parentPanel, bool _istest = false)
		{
			m_IsTest     = _istest;
			m_ParentPanel = _parentPanel;
			// AddCoinReward completes coin draws when the server confirms them, and the timeout
			// handler completes a draw the server never answered.
			m_ParentPanel.RegisterEvent(CreditEventID.OnJackPotActDone, AddCoinReward);
			m_ParentPanel.RegisterEvent(CreditEventID.OnCreditRequestTimeout, OnCreditRequestTimeout);
			InitItems();
		}

		private void OnCreditRequestTimeout(int key, params object[] param)
		{
			// Acts only while a draw's callback is still pending, so a timeout that arrives after
			// the draw has closed changes no counts.
			if (m_Callback != null)
			{
				CallBack();
				// Counts the unanswered draw as drawn and takes one off the current draw count
				// before hiding the cover.
				SydaTia.Game.CreditJackpotData.data.AddDrawnCount(1);
				SydaTia.Game.CreditJackpotData.data.SubCurrentDrawCount();
				m_CoverImg.gameObject.SetActive(false);
				m_Callback = null;
			}
		}

		/// <summary>
		/// The cover passes over every item three times at 0.05 s a step, then takes 0.1 s steps
		/// for m_ChooseList.Count items, then calls EndDraw. With 8 items and reward id 2 that is
		/// 24 quick steps plus 3 slow steps plus 0.1 s, about 1.6 s.
		/// </summary>
		private IEnumerator CoverImgMove()
		{
			for (int i = 0; i < m_RwdItemList.Count; i++)
			{
				m_CoverImg.transform.position = m_RwdItemList[i].transform.position;
				yield return new WaitForSeconds(0.05f);
			}

			for (int i = 0; i < m_RwdItemList.Count; i++)
			{
				m_CoverImg.transform.position = m_RwdItemList[i].transform.position;
				yield return new WaitForSeconds(0.05f);
			}

			for (int i = 0; i < m_RwdItemList.Count; i++)
			{
				m_CoverImg.transform.position = m_RwdItemList[i].transform.position;
				yield return new WaitForSeconds(0.05f);
			}

			for (int i = 0; i < m_ChooseList.Count; i++)
			{
				m_CoverImg.transform.position = m_RwdItemList[i].transform.position;
				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(0.1f);
			EndDraw();
		}

		private int GetRwdId()
		{
			return CreditJackpotMgr.S.GetRandomDrawId();
		}

		private void ResetChooseList()
		{
			m_ChooseList.Clear();
			// With REWARD_TOTAL_NUM at 8, reward id 2 gives 3 entries, and reward id 7 gives (7 +
			// 1) % 8 = 0, so the slow final pass is skipped.
			for (int i = 0; i < (m_RwdId + 1) % REWARD_TOTAL_NUM; i++)
			{
				m_ChooseList.Add(m_RwdItemList[i].transform);
			}
		}

		private void CheckAddReward()
		{
			// Save data is fetched on the first grant and reused after that.
			if (m_SaveData == null)
			{
				m_SaveData = SydaTia.Game.CreditJackpotData.data;
			}

			SydaTia.Game.TDCreditJackpotItem conf = SydaTia.Game.TDCreditJackpotItemTable.GetData(m_RwdId);
			PropertyType type = conf.type.GetStringEnum<PropertyType>();
			switch (type)
			{
				case PropertyType.Coin:
				{
					// Coin rewards are not granted here. The mission goes to the server, and the
					// draw stays open, with the cover shown and the callback pending, until
					// AddCoinReward or the request timeout. Any earlier poll is cancelled first so
					// that only one timer runs.
					CreditServerMgr.S.MissionSubmit(conf.portId, 0, 0, 1);
					if (m_CoinRwdTimerId > 0)
					{
						Timer.S.Cancel(m_CoinRwdTimerId);
					}

					// Polls every second until the server confirms the coins (AddCoinReward) or the
					// network is found unreachable, then shows the tip once and stops itself.
					m_CoinRwdTimerId = Timer.S.Post2Really(count =>
					{
						if (Application.internetReachability == NetworkReachability.NotReachable)
						{
							UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, "网络异常，请检查当前网络连接，并重启游戏");
							m_IsOpenNetTip = true;
							Timer.S.Cancel(m_CoinRwdTimerId);
						}
					}, 1, -1);
					
					break;
				}
				case PropertyType.CoinBagPiece:
					// Piece rewards are granted locally and end the draw at once: the cover is
					// hidden, the callback runs, and then the result popup opens.
					m_SaveData.AddCoinBagPiece(conf.amount);
					m_CoverImg.gameObject.SetActive(false);
					CallBack();
					UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, m_RwdId);
					break;
				case PropertyType.IphonePiece:
				case PropertyType.TvPiece:
					m_SaveData.AddPhoneChips(conf.amount);
					m_CoverImg.gameObject.SetActive(false);
					// Phone and TV pieces also add one to the per-item draw record when the save
					// data has one for this id.
					m_SaveData.GetSingleDrawItemData(conf.id)?.AddOneTime();
					CallBack();
					UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, m_RwdId);
					break;
				case PropertyType.IphoneSuperPiece:
				case PropertyType.TvSuperPiece:
					m_SaveData.AddSuperPhoneChips(conf.amount);
					m_CoverImg.gameObject.SetActive(false);
					m_SaveData.GetSingleDrawItemData(conf.id)?.AddOneTime();
					CallBack();
					UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, m_RwdId);
					break;
				// Game tokens and unknown types grant nothing and leave the cover shown and the
				// callback pending.
				case PropertyType.GameToken:
					break;
				default:
					break;
			}
		}

		private void EndDraw()
		{
			// Marked stopped before the grant, so IsDrawStop is already true while a coin reward
			// waits for the server.
			m_DrawStop = true;
			CheckAddReward();
			if (m_IsTest)
			{
				// In test mode the reward id is broadcast so that the items' debug labels count
				// the hit.
				EventSystem.S.Send(CreditEventID.CreditRefreshDrawTestDatas, m_RwdId);
			}
		}

		private void CallBack()
		{
			if (m_Callback != null)
			{
				m_Callback();
				m_Callback = null;
			}
		}

		/// <summary>
		/// 接收Coin变化值
		/// </summary>
		private void AddCoinReward(int key, params object[] args)
		{
			// Expects args[0] to be the mission id and args[1] the record id; events whose mission
			// id names no jackpot item are ignored.
			if (args != null && args.Length > 1)
			{
				string missionId = args[0].ToString();
				string recordId  = args[1].ToString();
				if (SydaTia.Game.TDCreditJackpotItemTable.GetServerConf(missionId) == null)
				{
					return;
				}

				// Closes the draw the same way local rewards do, but the popup also gets the
				// mission and record ids. Any network tip and the coin poll are then cleared.
				m_CoverImg.gameObject.SetActive(false);
				CallBack();
				UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditJackpotPopPanel, m_RwdId, missionId, recordId);
				
				CloseNetTip();
				Timer.S.Cancel(m_CoinRwdTimerId);
				
				if (m_IsTest)
				{
					EventSystem.S.Send(CreditEventID.CreditRefreshDrawTestDatas, m_RwdId);
				}
			}
		}

		public void StartDraw(Action _callback)
		{
			// The reward is decided up front; the animation only shows it.
			m_RwdId    = GetRwdId();
			m_DrawStop = false;
			ResetChooseList();
			// A null callback leaves m_Callback as it was instead of clearing it.
			if (_callback != null)
			{
				m_Callback = _callback;
			}

			m_CoverImg.gameObject.SetActive(true);
			// Test mode skips the animation and grants at once.
			if (m_IsTest)
			{
				EndDraw();
				return;
			}

			StartCoroutine(CoverImgMove());
		}

		public bool IsDrawStop()
		{
			if (m_DrawStop)
			{
				return true;
			}

			return false;
		}

		private void InitItems()
		{
			// Item i is bound to reward id i for every table row, so m_RwdItemList needs at least
			// as many entries as the table has rows.
			for (int i = 0; i < SydaTia.Game.TDCreditJackpotItemTable.count; i++)
			{
				m_RwdItemList[i].Init(m_ParentPanel, i, m_IsTest);
			}
		}
		
		
		private void CloseNetTip()
		{
			if (m_IsOpenNetTip)
			{
				UIMgr.S.ClosePanelAsUIID<CreditUI>(CreditUI.CreditCommonPopPanel);
			}

			m_IsOpenNetTip = false;
		}
	}

	/// <summary>
	/// Sets up the prize items found under this object and lets the address panel open only when
	/// the player has enough total phone chips.
	/// </summary>
	public class CreditMyPrizeGroup: MonoBehaviour
	{
		public SydaTia.Game.CreditActPrizeItemBase[] m_PrizeItemArray;
		[SerializeField]
		public Button m_BtnAddress;
		
		public void Init()
		{
			// Children are paired with prize table rows by order, so there can be no more children
			// than rows.
			m_PrizeItemArray = GetComponentsInChildren<SydaTia.Game.CreditActPrizeItemBase>();
			for (int i = 0; i < m_PrizeItemArray.Length; i++)
			{
				m_PrizeItemArray[i].InitItem(SydaTia.Game.TDCreditPrizeTable.dataList[i].id);
			}
			m_BtnAddress.onClick.AddListener(OnClickAddress);
		}

		private void OnClickAddress()
		{
			//判断碎片是否够
			if (SydaTia.Game.CreditJackpotData.data.m_TotalPhoneChip < 10)
			{
				// With fewer than 10 total chips, for example 9, a tip panel is shown with its
				// title, message and button text instead of the address panel.
				var msg = "碎片不足10个,升级过关,每天看视频都能获得抽奖机会哦~";
				UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditPoptipPanel, null,new object[]{"碎片不足",msg,"我知道了"});
				return;
			}

			UIMgr.S.OpenPanel<CreditUI>(CreditUI.CreditPrizeAddressPanel);
		}
	}
}
