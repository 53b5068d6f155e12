/*
 * Checks the framework the game runs on, inside this process: sending events to registered
 * handlers, scaled and real-time timers, the save round trip with its new-player and new-day
 * paths, table loading, and panel stacking. The tests use the shared singletons (EventSystem,
 * Timer, UIMgr) and static data, which is why the class sits in the InProcess collection and never
 * runs beside other in-process tests. Timers only advance through InProcess.Run, which waits for
 * web requests in flight and then steps frames at 60 per second of game time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("InProcess")]
	public class FrameworkTests
	{
		/// <summary>
		/// Keys print as their numbers, as the expected "first 990001 a" shows.
		/// </summary>
		private enum TestEvent
		{
			Ping = 990001,
			Other = 990002,
		}

		[Fact]
		public void EventsReachTheirHandlersUntilUnregistered()
		{
			var calls = new List<string>();
			OnEvent second = (key, args) => calls.Add("second " + key + " " + args[0]);
			// Declared first as null so that the lambda can name itself when it unregisters.
			OnEvent first = null;
			first = (key, args) =>
			{
				calls.Add("first " + key + " " + args[0]);
				// A handler that unregisters itself and another one during the send.
				TSingleton<EventSystem>.S.UnRegister(TestEvent.Ping, first);
				TSingleton<EventSystem>.S.UnRegister(TestEvent.Ping, second);
			};
			OnEvent other = (key, args) => calls.Add("other");
			TSingleton<EventSystem>.S.Register(TestEvent.Ping, first);
			TSingleton<EventSystem>.S.Register(TestEvent.Ping, second);
			TSingleton<EventSystem>.S.Register(TestEvent.Other, other);

			// Only first ever runs: it removes itself and second during the send of "a", so second
			// misses it. The send of "b" finds no handler, and other is unregistered before its
			// event is sent.
			TSingleton<EventSystem>.S.Send(TestEvent.Ping, "a");
			TSingleton<EventSystem>.S.Send(TestEvent.Ping, "b");
			TSingleton<EventSystem>.S.UnRegister(TestEvent.Other, other);
			TSingleton<EventSystem>.S.Send(TestEvent.Other);

			Assert.Equal(new[] { "first 990001 a" }, calls);
		}

		[Fact]
		public void TimersRepeatUntilDoneOrCancelledOnTheirClock()
		{
			var repeated = new List<int>();
			var endless = new List<int>();
			int scaled = 0, real = 0;
			// Three repeats at one-second intervals, called with 1, 2 and 3 within the five
			// seconds run.
			TMonoSingleton<Timer>.S.Post2Scale(repeated.Add, 1f, 3);
			int endlessId = 0;
			// A count of -1 repeats without end; the handler cancels itself on its second call
			// through endlessId, which is set once Post2Scale returns.
			endlessId = TMonoSingleton<Timer>.S.Post2Scale(count =>
			{
				endless.Add(count);
				if (count == 2)
				{
					TMonoSingleton<Timer>.S.Cancel(endlessId);
				}
			}, 0.5f, -1);
			InProcess.Run(5);

			Assert.Equal(new[] { 1, 2, 3 }, repeated);
			Assert.Equal(new[] { 1, 2 }, endless);

			// With the game paused only real time runs.
			Time.timeScale = 0;
			try
			{
				int scaledId = TMonoSingleton<Timer>.S.Post2Scale(count => scaled++, 0.5f);
				TMonoSingleton<Timer>.S.Post2Really(count => real++, 0.5f);
				InProcess.Run(1);
				// With scaled time stopped the scaled timer never fires, and it is cancelled so it
				// cannot fire in a later test.
				TMonoSingleton<Timer>.S.Cancel(scaledId);
			}
			finally
			{
				Time.timeScale = 1;
			}
			Assert.Equal(0, scaled);
			Assert.Equal(1, real);
		}

		[Fact]
		public void SaveRoundTripWithItsNewPlayerAndNewDayPaths()
		{
			string dir = InProcess.NewSave();
			// Creating PlayerInfoMgr loads GameData; a new save starts with 5000 tokens and one
			// any-ball chance.
			new PlayerInfoMgr();
			Assert.Equal("5000", GameData.data.strGameToken);
			Assert.Equal(1, GameData.data.gamingData.anyBallChance);

			GameData.data.SetMaxLevel(5);
			GameData.data.gamingData.AddComboTimes();
			// One frame writes the changed data to GameData.json.
			Engine.Frame();
			Assert.True(File.Exists(Path.Combine(dir, "GameData.json")));

			// A second manager reads the file back, so the max level and the daily combo return.
			new PlayerInfoMgr();
			Assert.Equal(5, (int)GameData.data.maxLevel);
			Assert.Equal(1, GameData.data.gamingData.dailyComboTimes);

			// Moving the sign-day key to yesterday makes the next load a new day: the daily combo
			// resets and the max level stays.
			PlayerPrefs.SetString(Define.SIGN_DAY_KEY, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
			new PlayerInfoMgr();
			Assert.Equal(5, (int)GameData.data.maxLevel);
			Assert.Equal(0, GameData.data.gamingData.dailyComboTimes);
		}

		[Fact]
		public void ShippedTableFileParsesIntoItsRows()
		{
			TDCreditJackpotItemTable.metaData.Load();

			Assert.Equal(8, TDCreditJackpotItemTable.count);
			TDCreditJackpotItem phone = TDCreditJackpotItemTable.GetData(1);
			Assert.Equal(("-1", "IphonePiece", 0.5f, 3f), (phone.portId, phone.type, phone.amount, phone.maxAmount));
			// The shot times 10 and 30 are parsed from the row's text field.
			Assert.Equal(new[] { 10, 30 }, phone.GetShotTimeList());
			TDCreditJackpotItem last = TDCreditJackpotItemTable.GetData(7);
			Assert.Equal(("手机碎片x0.1", 70, "0"), (last.des, last.weight, last.shotTime));
		}

		[Fact]
		public void PanelsOpenStackAndClose()
		{
			UIMgr ui = TMonoSingleton<UIMgr>.S;
			// The text argument reaches the panel's warning label.
			ui.OpenPanel(CreditUI.CreditCommonPopPanel, "first");
			Transform pop = ui.uiRoot.panelRoot.Find("CreditCommonPopPanel");
			Assert.Equal("first", pop.Find("m_TxtWarning").GetComponent<Text>().text);
			Assert.Equal(CreditUI.CreditCommonPopPanel, ui.FindTopPanel<CreditUI>());

			ui.OpenPanel(UIID.RulePanel);
			Assert.Equal((int)UIID.RulePanel, ui.FindTopPanel<int>());
			Assert.True(ui.HasTopPanelInPanel(CreditUI.CreditCommonPopPanel));

			// Opening it again brings the same panel up, its mask just under it.
			ui.OpenPanel(CreditUI.CreditCommonPopPanel, "again");
			Assert.Equal(CreditUI.CreditCommonPopPanel, ui.FindTopPanel<CreditUI>());
			Assert.Equal("again", pop.Find("m_TxtWarning").GetComponent<Text>().text);
			// The mask is the sibling just before the panel.
			Transform mask = ui.uiRoot.panelRoot.GetChild(pop.GetSiblingIndex() - 1);
			Assert.Equal("MaskPanel", mask.name);
			Assert.True(mask.gameObject.activeSelf);

			// Closing hides both the panel and its mask, leaving the rule panel on top again.
			ui.ClosePanelAsUIID(CreditUI.CreditCommonPopPanel);
			Assert.False(pop.gameObject.activeSelf);
			Assert.False(mask.gameObject.activeSelf);
			Assert.Equal((int)UIID.RulePanel, ui.FindTopPanel<int>());

			ui.ClosePanelAsUIID(UIID.RulePanel);
			Assert.False(ui.HasPanelActiveInScene(UIID.RulePanel));
			// Reopening reuses the same hidden object instead of making a new one; it is closed
			// again so later tests start without it.
			ui.OpenPanel(CreditUI.CreditCommonPopPanel, "reused");
			Assert.Same(pop, ui.uiRoot.panelRoot.Find("CreditCommonPopPanel"));
			ui.ClosePanelAsUIID(CreditUI.CreditCommonPopPanel);
		}
	}
}
