/*
 * Drives the credit task panel: it shows points and their approximate cash value, the sign count
 * and next-day sign hint, sign items and daily tasks, all kept up to date through events.
 * Time-limited task windows come from remote config, and the server time picks which window to
 * show, if any. On close the daily items are cleared, and a second later an announcement panel may
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;
using DG.Tweening;
using System;

namespace Ixberex
{
	public class CreditTaskPanel : AbstractAnimPanel
	{

		[SerializeField]
		private Text m_TxtTitle;

		[SerializeField]
		private Text m_TxtCoinShow;

		[SerializeField]
		private Text m_TxtSignTimes;

		[SerializeField]
		private Text m_TxtNextSign;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private CreditSignContainer m_SignContainer;

		[SerializeField]
		private CreditDailyTaskGroup m_GroupDaily;
		

		[SerializeField] private GameObject m_GoDailyTimeTask;

		[SerializeField] private GameObject m_GoAllTimeTask;

		[SerializeField] private Text m_TxtNoTimeTask;

		[SerializeField] private SydaTia.Game.CreditTimeTaskItemBase m_TimeTaskItem;
		

		/// <summary>
		/// These default windows are replaced by remote config in InitRCConfig on every open.
		/// </summary>
		private string startTime1 = "11:30";
		private string endTime1 = "13:30";

		private string startTime2 = "17:30";
		private string endTime2 = "19:30";

		private string txtFormat = "限时好礼({0}~{1})";
		private int m_SignId = -1;

		/// <summary>
		/// Captured once at UI init as the base y for the daily group, which InitRCConfig moves
		/// relative to it.
		/// </summary>
		private float m_TasklocalY;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_TasklocalY = m_GroupDaily.transform.localPosition.y;
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			m_SignId = -1;
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, false);
			RegisterEvent(CreditEventID.OnCreditSignChecked, UpdateButton);
			RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdatePt);
			RegisterEvent(CreditEventID.OnUpdateSignNext, UpdateNextTxt);
			InitRCConfig();
			// Called directly so the point and sign-count texts are filled before any update event
			// arrives.
			UpdatePt(0);
			m_SignContainer.InitItems(this);
			m_GroupDaily.InitItems(this);
			if (CustomExtensions.CheckIsNewDay("Gameplay_StartDate") > 0)
			{
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("Open_Sign");
			}
		}

		private void UpdateButton(int key, params object[] args)
		{
			// Only args[1] is read, so the sign-check event must carry at least two values.
			if (args != null && args.Length > 0)
			{
				m_SignId = int.Parse(args[1].ToString());
			}
		}

		private void UpdatePt(int key, params object[] args)
		{
			// The cash value is points divided by todayRatio in float math: "500" with a ratio of
			// 100 shows 500≈¥5.
			m_TxtCoinShow.text = string.Format("{0}≈¥{1}", DataClassHandler<CreditLocalData>.data.strPt, (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
			m_TxtSignTimes.text = $"{DataClassHandler<CreditLocalData>.data.signData.signCount}次";
		}

		private void UpdateNextTxt(int key, params object[] args)
		{
			// args[0] must be an int; 25 shows 100 as the best reward for tomorrow.
			m_TxtNextSign.text = $"明日签到最高可领<color=#e75b53>{(int)args[0] * 4}</color>金豆";
		}

		void InitRCConfig()
		{
			startTime1 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.startTime1;
			endTime1 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.endTime1;
			startTime2 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.startTime2;
			endTime2 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.endTime2;

			if (TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.canShowTimeTask)
			{
				m_GoAllTimeTask.SetActive(true);
			    // With time tasks shown the daily group sits at its base y; otherwise it moves 160
			    // higher to fill the gap.
			    m_GroupDaily.transform.SetLocalY(m_TasklocalY);
				TSingleton<CreditServerMgr>.S.GetServerTime(() =>
				{
					// Three zeros are appended to the server timestamp before conversion, and the
					// result is shifted by 8 hours before its time of day is compared. The checks
					// run in order: inside window 1, inside window 2, before window 1, then after
					// window 1 and before window 2. With the defaults, 15:00 fails the first three
					// and matches the fourth, so window 2 is shown with a last argument of false.
					// The last InitItem argument is true inside a window and false when the window
					// is still ahead.
					if (IsInTimeSpan(startTime1, endTime1, (CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000")).AddHours(8)))
					{
						m_GoDailyTimeTask.SetActive(true);
						string txt = string.Format(txtFormat, startTime1, endTime1);
						m_TimeTaskItem.InitItem(txt, TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum,DataClassHandler<CreditLocalData>.data.hasJoinTimeTask1 == 1,true,true);
						m_TxtNoTimeTask.gameObject.SetActive(false);
						return;
					}

					if (IsInTimeSpan(startTime2, endTime2, (CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000")).AddHours(8)))
					{
						m_GoDailyTimeTask.SetActive(true);
						string txt = string.Format(txtFormat, startTime2, endTime2);
						m_TimeTaskItem.InitItem(txt, TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum,DataClassHandler<CreditLocalData>.data.hasJoinTimeTask2 == 1,false,true);
						m_TxtNoTimeTask.gameObject.SetActive(false);
						return;
					}

					if (BeforeOrBehind(startTime1, endTime1,
						(CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000")).AddHours(8)))
					{
						m_GoDailyTimeTask.SetActive(true);
						string txt = string.Format(txtFormat, startTime1, endTime1);
						m_TimeTaskItem.InitItem(txt, TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum,
							DataClassHandler<CreditLocalData>.data.hasJoinTimeTask1 == 1, true,false);
						m_TxtNoTimeTask.gameObject.SetActive(false);
						return;
					}

					if (BeforeOrBehind(startTime1, endTime1,
						(CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000")).AddHours(8), false))
					{
						if (BeforeOrBehind(startTime2, endTime2,
							(CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000")).AddHours(8)))
						{
							m_GoDailyTimeTask.SetActive(true);
							string txt = string.Format(txtFormat, startTime2, endTime2);
							m_TimeTaskItem.InitItem(txt, TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum, DataClassHandler<CreditLocalData>.data.hasJoinTimeTask2 == 1, false,false);
							m_TxtNoTimeTask.gameObject.SetActive(false);
							return;
						}
					}

					// Reached after both windows or exactly at a window boundary, since the checks
					// use strict comparisons.
					m_GoDailyTimeTask.SetActive(false);
					m_TxtNoTimeTask.gameObject.SetActive(true);
					m_TxtNoTimeTask.text = "今日限时奖励已结束，请明日再来~";
				},null);
			}
			else
			{
				m_GoAllTimeTask.SetActive(false);
			    m_GroupDaily.transform.SetLocalY(m_TasklocalY + 160);
			}
		}
		
		protected override void OnClose()
		{
			base.OnClose();
			m_GroupDaily.ClearItems();
			// Waits 1 before the check, then opens the post panel and saves its post id only on
			// the bytedance channel when announcements are allowed.
			TMonoSingleton<Timer>.S.Post2Scale(delegate(int i)
			{
				//打开帖子
				if (CustomExtensions.GetSDKChannel().Equals("bytedance") &&
				    TSingleton<CreditRemoteConfMgr>.S.postHandler != null &&
				    TSingleton<CreditRemoteConfMgr>.S.postHandler.canShowAnnouncement)
				{
					TMonoSingleton<UIMgr>.S.OpenPanel(UIID.PostPanel);
					DataClassHandler<CreditLocalData>.data.SavePostId(TSingleton<CreditRemoteConfMgr>.S.postHandler.postId);
				}
			}, 1f);
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
		}
		
		/// <summary>
		/// Parses "HH:mm" strings with DateTime.Parse and compares only the time of day, excluding
		/// both ends: 11:30 itself is not inside 11:30–13:30. A malformed config string throws.
		/// </summary>
		private bool IsInTimeSpan(string startTime, string endTime,DateTime time)
		{
			TimeSpan ts1 = DateTime.Parse(startTime).TimeOfDay;
			TimeSpan ts2 = DateTime.Parse(endTime).TimeOfDay;
			TimeSpan curTime = time.TimeOfDay;
			if (curTime > ts1 && curTime < ts2)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// With before true, returns whether the time is strictly earlier than the start; with
		/// false, whether it is strictly later than the end.
		/// </summary>
		private bool BeforeOrBehind(string startTime, string endTime, DateTime time,bool before = true)
		{
			TimeSpan beforeTime = DateTime.Parse(startTime).TimeOfDay;
			TimeSpan afterTime = DateTime.Parse(endTime).TimeOfDay;
			TimeSpan curTime = time.TimeOfDay;
			if (before)
			{
				if (curTime < beforeTime)
				{
					return true;
				}
			}
			else
			{
				if (curTime > afterTime)
				{
					return true;
				}
			}
			return false;
		}
	}
}
