/*
 * Runs the prize-draw screen: it shows the current period and draws left, starts a draw, and
 * scrolls ticker messages across a banner. Opening the panel refreshes the round data, registers
 * for draw-count updates and submits a daily mission. It then starts three self-rescheduling
 * timers that queue ticker text with randomly generated user names. A one-second poller plays
 * queued text one message at a time, and closing cancels every timer and empties the queue. The
 * pressed draw button spends one chance from the saved jackpot data and blocks input with a mask
 * until the draw group reports it has finished.
 */
namespace Ixberex
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using SydaTia.Game;
	using DG.Tweening;
	using System.Globalization;
	using System.Threading;

	public class CreditJackpotPanel : AbstractPanel
	{
		List<GameObject> m_ObjItems = new List<GameObject>();

		[SerializeField] private ScrollRect m_Scroll = null;

		[Header("--------抽奖--------")]
		[SerializeField] CreditDrawGroup m_DrawGroup = null;
		[SerializeField] Button m_BtnBack0 = null;
		[SerializeField] Button m_BtnDraw = null;
		[SerializeField] Text m_TextBtn = null;
		[SerializeField] Text m_TextDrawNum = null;
		[SerializeField] Image m_ImgTitleText = null;
		[SerializeField] Image m_ImgTitleIcon = null;

		[SerializeField] GameObject m_MaskGo = null;

		[SerializeField] CreditJackpotMoreChanceContainer m_MoreContainer = null;
		[SerializeField] CreditMyPrizeGroup m_PrizeGroup = null;

		[SerializeField] Text m_TextTimeRound = null;

		/// <summary>
		/// Chooses which title sprites RefreshPanel loads ("phone" or "tv"); any other value leaves
		/// the title sprites unchanged.
		/// </summary>
		private string m_DrawType;
		private CreditJackpotData m_SaveData = null;

		/// <summary>
		/// Parity picks the layout in RefreshPanel: odd shows the titled layout, even shows the
		/// alternate one. GetTimeRoundDesc overwrites it before use.
		/// </summary>
		private int m_curStartMonth = 1;

		[SerializeField] GameObject m_ScrollBarRoot = null;
		[SerializeField] Text m_ScrollBarText = null;

		/// <summary>
		/// Ids of the three ticker-producer timers; a value above 0 means a timer was posted and
		/// must be cancelled before a new one replaces it.
		/// </summary>
		int m_ScrollTimeId0 = 0;
		int m_ScrollTimeId1 = 0;
		int m_ScrollTimeId2 = 0;

		[SerializeField] Image m_ImgBg = null;

		/// <summary>
		/// Rich-text templates for the ticker. {0} takes a random 8-character name, and only the
		/// first template also takes {1}, the amount.
		/// </summary>
		private string[] m_ScrollString = new string[3] { "<color=#ffca8bff>用户{0}</color><color=white>成功兑换</color><color=#ffca8bff>{1}金豆礼包</color>",
																"<color=#ffca8bff>用户{0}</color><color=white>iphone11碎片数量达到</color><color=#ffca8bff>9</color><color=white> 距离领取手机只有一步之遥！</color>",
																"<color=#ffca8bff>用户{0}</color><color=white>成功兑换</color><color=#ffca8bff>iphone11</color><color=white>请耐心等待客服人员联系</color>"};

		Queue<string> m_ScrollInfoQueue = null;
		/// <summary>
		/// Gate for ShowOneScrollMsg: false while a message tween is running, so a second message
		/// never starts over the first.
		/// </summary>
		bool m_IsLastMsgComplete = true;


		#region Test
		private bool m_IsTest = false;
		[SerializeField] Button m_TestAddBtn = null;
		[SerializeField] Text m_TestCurDrawTotalCountText = null;
		#endregion

		[SerializeField] Text m_RuleLabel = null;
		#region For Test
		private int m_MsgCountId = 0;
		#endregion

		/// <summary>
		/// The test-count text's parent is hidden in both branches; test mode only adds the
		/// add-draws button and its refresh event.
		/// </summary>
		protected override void OnUIInit()
		{
			m_BtnBack0.onClick.AddListener(OnClickBack);
			m_BtnDraw.onClick.AddListener(OnStartDraw);

			m_MoreContainer.Init(this);
			m_PrizeGroup.Init();

			m_SaveData = DataClassHandler<CreditJackpotData>.data;

			if (m_IsTest)
			{
				m_TestAddBtn.gameObject.SetActive(true);
				m_TestCurDrawTotalCountText.transform.parent.gameObject.SetActive(false);
				m_TestAddBtn.onClick.AddListener(OnClickTestBtn);
				RegisterEvent<CreditEventID>(CreditEventID.CreditRefreshDrawTestDatas, OnRefreshDrawTestText);
			}
			else
			{
				m_TestAddBtn.gameObject.SetActive(false);
				m_TestCurDrawTotalCountText.transform.parent.gameObject.SetActive(false);
			}
		}

		protected override void OnPanelOpen(params object[] args)
		{
			if (args.Length > 0)
			{
				m_DrawType = (string)args[0];
			}

			// Lets the data roll over to a new round before the remaining chances are read and
			// shown below.
			DataClassHandler<CreditJackpotData>.data.CheckNewRound();

			RegisterEvent<CreditEventID>(CreditEventID.OnCreditDrawCountUpdate, RefreshBtn);
			TSingleton<CreditServerMgr>.S.MissionSubmit("act_chancedaily", 0, 0, 1);

            m_DrawType = "phone";

            // The draw group is initialised before RefreshPanel and RefreshBtn, so it is ready
            // when the draw button is first pressed.
            m_DrawGroup.Init(this, m_IsTest);
			RefreshPanel();
			RefreshBtn();

			StartShowScrollMsg();
		}

		protected override void OnClose()
		{
			base.OnClose();
			m_ScrollBarText.transform.DOKill();
			ResetScrollMsg();

			if (m_IsTest)
			{ m_TestAddBtn.onClick.RemoveListener(OnClickTestBtn); }
		}

		private void UpdateItems(int key, params object[] args)
		{

		}

		#region 事件处理
		private void OnClickBack()
		{
			CloseSelfPanel();
		}

		private void OnClickRule()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditJackpotRulePanel);
		}

		#endregion

		#region 抽奖相关


		/// <summary>
		/// Layout follows the half of the month: GetTimeRoundDesc(2) sets m_curStartMonth first. On
		/// day 20 it sets 1, so the titled background with the period text is shown. On day 10 it
		/// sets 0, so the alternate background is used, the titles are hidden and the scroll bar
		/// moves down 85 units.
		/// </summary>
		private void RefreshPanel()
		{
			var str = GetTimeRoundDesc(2);
			if (m_curStartMonth % 2 == 1)
			{
				m_ImgBg.sprite = FindSprite("bg0");
				m_ImgTitleIcon.enabled = true;
				m_ImgTitleText.enabled = true;
				m_TextTimeRound.enabled = true;
				m_ScrollBarRoot.transform.localPosition = Vector3.zero;

				switch (m_DrawType)
				{
					case "phone":
						m_ImgTitleText.sprite = FindSprite("text_title_phone");
						m_ImgTitleIcon.sprite = FindSprite("icon_phone_big");
						break;

					case "tv":
						m_ImgTitleText.sprite = FindSprite("text_title_tv");
						m_ImgTitleIcon.sprite = FindSprite("icon_tv_big");
						break;
				}

				m_ImgTitleText.SetNativeSize();
				m_ImgTitleIcon.SetNativeSize();

				m_TextTimeRound.text = str;
			}
			else
			{
				m_ImgBg.sprite = FindSprite("bg0_2");
				m_ImgTitleIcon.enabled = false;
				m_ImgTitleText.enabled = false;
				m_TextTimeRound.enabled = false;
				m_ScrollBarRoot.transform.localPosition = new Vector3(0, -85, 0);
			}
			SetMask(false);
			// Fills the rule label's placeholders with the period text, the daily supply from the
			// jackpot data and the amount 3888.
			m_RuleLabel.text = string.Format(m_RuleLabel.text, str, DataClassHandler<CreditJackpotData>.data.drawDailySupply, 3888d);
		}

		private void RefreshMoreContainer(string drawType)
		{
			m_MoreContainer.StopTimer();

			m_MoreContainer.Setup(drawType);
		}

		/// <summary>
		/// Adapter with the event-handler signature so the draw-count update event can reuse the
		/// parameterless refresh.
		/// </summary>
		private void RefreshBtn(int key, params object[] para)
		{
			RefreshBtn();
		}

		private void RefreshBtn()
		{
			if (m_SaveData == null)
			{
				m_SaveData = DataClassHandler<CreditJackpotData>.data;
			}

			m_TextDrawNum.text = string.Format("当前剩余{0}次机会", m_SaveData.m_DrawCount);
		}

		/// <summary>
		/// Runs three checks in order: clock, network, then draw state. Only when all pass is a
		/// chance spent and the draw started.
		/// </summary>
		void OnStartDraw()
		{
			// The server timestamp is in seconds; appending "000" gives the millisecond string the
			// helper parses. The result is shifted by eight hours and its day of year is compared
			// with the device clock.
			DateTime dt = CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp + "000");
			dt = dt.AddHours(8);
			var d1 = dt.DayOfYear;
			var d2 = DateTime.Now.DayOfYear;
			if (!d1.Equals(d2))
			{
				TSingleton<FloatMessage>.S.ShowMsg("请检查本地时间是否正常！");
				return;
			}

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				TSingleton<FloatMessage>.S.ShowMsg("请检查网络是否正常！");
				return;
			}

			// A draw starts only when the previous one has stopped and at least one chance
			// remains. A press during a running draw therefore also falls to the out-of-chances
			// popup.
			if (m_DrawGroup.IsDrawStop() && m_SaveData.m_DrawCount > 0)
			{
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("activity_start");

				// The chance is deducted and saved before the animation starts, so leaving
				// mid-draw does not refund it.
				m_SaveData.UserDrawn();

				DataClassHandler<CreditLocalData>.Save();

				// The mask blocks further input until StartDraw's completion callback clears it.
				SetMask(true);

				m_DrawGroup.StartDraw(() =>
				{
					SetMask(false);
				});

				RefreshBtn();
			}
			else
			{
				// The popup's action button reuses OnClickBack, so accepting it closes this panel.
				TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditPoptipPanel, null, "抽奖次数不足", "今日抽奖次数已达上限，升级过关直接获得碎片哦~", "前往首页", new Action(OnClickBack));
			}
		}

		public void SetMask(bool _open)
		{
			m_MaskGo.SetActive(_open);
		}


		/// <summary>
		/// Builds the period from the round-end timestamp, starting on the 20th of the previous
		/// month. An end in January gives a December start in the previous year. It also stores
		/// that start month in m_curStartMonth.
		/// </summary>
		string GetTimeRoundDesc()
		{
			// Sets the thread culture so the 'D' long-date pattern renders in Chinese. The culture
			// stays on the thread after this returns.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CHS");
			var time = CustomExtensions.GetTimeFromTimestamp(DataClassHandler<CreditJackpotData>.data.m_curRoundOverTimeStamp).ToLocalTime();
			int endYear = time.Year;
			int startMonth = time.Month - 1;
			if (startMonth == 0)
			{
				endYear--;
				startMonth = 12;
			}
			var startTime = new DateTime(endYear, startMonth, 20);
			m_curStartMonth = startMonth;
			return string.Format("活动时间:{0}~{1}", startTime.GetDateTimeFormats('D')[0], time.GetDateTimeFormats('D')[0]);
		}

		/// <summary>
		/// Splits the month into two halves. Days 1–15 give the 1st to the 15th with
		/// m_curStartMonth 0. Days 16 onward give the 16th to the month's last day with
		/// m_curStartMonth 1. The parameter is not read.
		/// </summary>
		string GetTimeRoundDesc(int day)
		{
			Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CHS");
			DateTime endTime = new DateTime();
			int curYear = System.DateTime.Now.Year;
			int curMonth = System.DateTime.Now.Month;
			DateTime startTime = new DateTime();
			if (DateTime.Now.Day > 15)
			{
				m_curStartMonth = 1;
				startTime = new DateTime(curYear, curMonth, 16);
				endTime = LastDayOfMonth(DateTime.Now);
			}
			else
			{
				m_curStartMonth = 0;
				startTime = new DateTime(curYear, curMonth, 1);
				endTime = new DateTime(curYear, curMonth, 15);
			}

			return string.Format("活动时间:{0}~{1}", startTime.GetDateTimeFormats('D')[0], endTime.GetDateTimeFormats('D')[0]);
		}

		private DateTime FirstDayOfMonth(DateTime datetime)
		{
			return datetime.AddDays(1 - datetime.Day);
		}

		/// <summary>
		/// Steps back to the 1st, adds one month, then subtracts a day. For the 20th of a 30-day
		/// month: the 1st, then the 1st of the next month, then the 30th.
		/// </summary>
		private DateTime LastDayOfMonth(DateTime datetime)
		{
			DateTime firstDayOfMonth = datetime.AddDays(1 - datetime.Day);
			return firstDayOfMonth.AddMonths(1).AddDays(-1);
		}

		#endregion

		#region UI滚动信息相关
		/// <summary>
		/// Called by the one-second poller. It returns at once while a message is still moving, so
		/// the queue drains one message per tween.
		/// </summary>
		private void ShowOneScrollMsg()
		{
			if (!m_IsLastMsgComplete)
			{
				return;
			}

			m_ScrollBarText.text = m_ScrollInfoQueue.Dequeue();
			// Each message starts off the right edge at x = 580 and moves to -580 over 10 seconds.
			// On completion the text resets to 580 and the banner hides until the next message.
			m_ScrollBarText.transform.localPosition = new Vector3(580, m_ScrollBarText.transform.localPosition.y, m_ScrollBarText.transform.localPosition.z);
			//滚动文本
			m_ScrollBarText.transform.DOLocalMoveX(-580, 10f).OnStart(() =>
			{
				m_IsLastMsgComplete = false;
				m_ScrollBarRoot.SetActive(true);
			}).OnComplete(() =>
			{
				m_ScrollBarText.transform.localPosition = new Vector3(580, m_ScrollBarText.transform.localPosition.y, m_ScrollBarText.transform.localPosition.z);
				m_IsLastMsgComplete = true;
				m_ScrollBarRoot.SetActive(false);
			});
		}

		/// <summary>
		/// Self-rescheduling producer: every 1–6 seconds it enqueues one exchange message and
		/// schedules the next. New text arrives faster than the 10-second display, so the queue
		/// keeps a backlog until ResetScrollMsg clears it.
		/// </summary>
		private void CountToAddMsgOfCoin()
		{
			float delayTime = RandomHelper.Range(1f, 6f);

			if (m_ScrollTimeId0 > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId0);
			}

			// The text is built when the timer is scheduled, not when it fires, so each tick
			// enqueues the name chosen one cycle earlier.
			string msgStr = string.Format(m_ScrollString[0], GetRandomString(8), 3888d);

			m_ScrollTimeId0 = TMonoSingleton<Timer>.S.Post2Really((count) => {
				m_ScrollInfoQueue.Enqueue(msgStr);
				CountToAddMsgOfCoin();
			}, delayTime);
		}

		/// <summary>
		/// Same producer pattern at a 10–31 second interval, using the second template with only a
		/// random name.
		/// </summary>
		private void CountToAddMsgOfIphonePiece()
		{
			float delayTime = RandomHelper.Range(10f, 31f);

			if (m_ScrollTimeId1 > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId1);
			}

			string msgStr = string.Format(m_ScrollString[1], GetRandomString(8));

			m_ScrollTimeId1 = TMonoSingleton<Timer>.S.Post2Really((count) => {
                m_ScrollInfoQueue.Enqueue(msgStr);
				CountToAddMsgOfIphonePiece();
			}, delayTime);
		}

		/// <summary>
		/// Slowest producer, 100–401 seconds apart, using the third template.
		/// </summary>
		private void CountToAddMsgOfIphone()
		{
			float delayTime = RandomHelper.Range(100f, 401f);

			if (m_ScrollTimeId2 > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId2);
			}

			string msgStr = string.Format(m_ScrollString[2], GetRandomString(8));

			m_ScrollTimeId2 = TMonoSingleton<Timer>.S.Post2Really((count) => {
                m_ScrollInfoQueue.Enqueue(msgStr);
				CountToAddMsgOfIphone();
			}, delayTime);
		}

		/// <summary>
		/// Consumer: polls the queue on a timer posted with an interval of 1 and a repeat argument
		/// of -1, starting a message whenever text is waiting. Any earlier poller is cancelled
		/// first.
		/// </summary>
		private void CheckShowScrollMsg()
		{
			if (m_MsgCountId > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(m_MsgCountId);
			}
			m_MsgCountId =  TMonoSingleton<Timer>.S.Post2Really((count) => {
                if (m_ScrollInfoQueue != null && m_ScrollInfoQueue.Count > 0)
				{
					ShowOneScrollMsg();
					m_ScrollBarRoot.SetActive(true);
				}
			}, 1f, -1);
		}
		#endregion

		#region 对外
		/// <summary>
		/// The queue must exist before the producers fire, since their callbacks enqueue into it
		/// directly. The banner stays hidden until the first message starts.
		/// </summary>
		private void StartShowScrollMsg()
		{
			if (m_ScrollInfoQueue == null)
			{
				m_ScrollInfoQueue = new Queue<string>();
			}

			m_ScrollBarRoot.SetActive(false);
			CountToAddMsgOfCoin();
			CountToAddMsgOfIphonePiece();
			CountToAddMsgOfIphone();
			CheckShowScrollMsg();
		}

		/// <summary>
		/// Called from OnClose after the text tween is killed. It stops the poller and all three
		/// producers, then drops unshown messages so a reopened panel starts empty.
		/// </summary>
		private void ResetScrollMsg()
		{
			TMonoSingleton<Timer>.S.Cancel(m_MsgCountId);
			TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId0);
			TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId1);
			TMonoSingleton<Timer>.S.Cancel(m_ScrollTimeId2);
			m_ScrollInfoQueue.Clear();
		}
		#endregion

		/// <summary>
		/// 获取随机字符串
		/// </summary>
		/// <param name="length">字符串长度</param>
		/// <param name="useNum">是否包含数字，默认包含</param>
		/// <param name="useLow">是否包含小写字母，默认包含</param>
		/// <param name="useUpp">是否包含大写字母，默认包含</param>
		/// <param name="useSpe">是否包含特殊字符，默认不包含</param>
		/// <param name="custom">要包含的自定义字符，直接输入要包含的字符列表</param>
		/// <returns>指定长度的随机字符串</returns>
		public static string GetRandomString(int length, bool useNum = true, bool useLow = true, bool useUpp = true, bool useSpe = false, string custom = "")
		{
			// Seeds System.Random from four cryptographic random bytes, so calls made in quick
			// succession do not share a clock-based seed.
			byte[] b = new byte[4];
			new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(b);
			System.Random r = new System.Random(BitConverter.ToInt32(b, 0));
			// The pool is the custom characters plus each enabled set; the defaults give 62
			// characters. A length of 0 returns null because s is never appended. An empty pool
			// makes Substring throw.
			string s = null, str = custom;
			if (useNum == true)
			{ str += "0123456789"; }
			if (useLow == true)
			{ str += "abcdefghijklmnopqrstuvwxyz"; }
			if (useUpp == true)
			{ str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
			if (useSpe == true)
			{ str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
			for (int i = 0; i < length; i++)
			{ s += str.Substring(r.Next(0, str.Length), 1); }
			return s;
		}

		#region Test抽奖按钮
		private void OnClickTestBtn()
		{
			// Test-only: adds 500 to the jackpot data's drawn count.
			DataClassHandler<CreditJackpotData>.data.AddDrawnCount(500);
		}

		private void OnRefreshDrawTestText(int key, params object[] para)
		{
			m_TestCurDrawTotalCountText.text = DataClassHandler<CreditJackpotData>.data.m_CurrentDrawnCount.ToString();
		}
		#endregion
	}
}
