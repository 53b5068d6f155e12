/*
 * Runs the ball-dropping play. It restores saved balls into the scene, spawns a ball at StartPos
 * for the player to hold, moves that ball sideways with touch drag, drops it on touch up and
 * schedules the next one. Balls come from AutumnPoolMgr pools. Dropped balls are tracked in
 * m_lstBallInScene, which SaveData writes to GameData after each change. m_CurBallInHand is the
 * single held ball: it is set only when a ball's appear animation finishes, and touch handling
 * ignores input while it is null. Pause, game over and revive cancel or restart the spawn timer
 * and switch collision checks on the tracked balls.
 */
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class BallMgr : TMonoSingleton<BallMgr>
	{
		/// <summary>
		/// Balls already dropped into play. The held ball, AnyBall and ForceBall are not kept here,
		/// so only these balls are saved and counted for the max level.
		/// </summary>
		List<BallBase> m_lstBallInScene = new List<BallBase>();

		public Transform StartPos;
		ResLoader m_Loader;
		BallBase m_CurBallInHand;

		[SerializeField]
		GameObject m_GuideLine, m_GuideHand;

		int serNo = 1000;

		/// <summary>
		/// Local X range the held ball can reach; a 350-pixel drag maps to either end.
		/// </summary>
		float m_XMax = 250f;
		float m_XMin = -250f;

		/// <summary>
		/// Seconds after a drop before the next ball is spawned.
		/// </summary>
		float ballCd = 0.5f;

		public int curMaxLv = 1;

		public int comboNum;

		bool clickbutton = false;

		/// <summary>
		/// Timer id of the pending spawn, kept so pause and game over can cancel it.
		/// </summary>
		int createTimer;

		public bool isGameOver = false; //死亡关闭任何鼠标事件

		public bool isGamePause = false;

		/// <summary>
		/// Order matters: the pool manager needs the loader before pools are created, and pools
		/// must exist before InitGameScene allocates balls. The guide hand then slides between
		/// local X 250 and -250 every 1.5 seconds, back and forth with no end, until the first
		/// touch.
		/// </summary>
		public void Init()
		{
			m_Loader = ResLoader.Allocate(GetType().ToString());

			TSingleton<EventSystem>.S.Register(EventID.OnMaxLevelChange, UpdateMaxLevel);

			TMonoSingleton<AutumnPoolMgr>.S.Init(m_Loader);
			InitPool();

			EasyTouch.On_TouchDown += OnTouchDown;
			EasyTouch.On_TouchUp += OnTouchUp;

			InitGameScene();
			
			DOTween.Kill(m_GuideHand.transform);
			m_GuideHand.transform.SetLocalX(250);

			m_GuideHand.transform.DOLocalMoveX(-250, 1.5f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
		}


		void InitPool()
		{
			TMonoSingleton<AutumnPoolMgr>.S.CreatePool("BallPre", 50, 100);
			TMonoSingleton<AutumnPoolMgr>.S.CreatePool("AnyBallPre", 1, 5);
			TMonoSingleton<AutumnPoolMgr>.S.CreatePool("ForceBallPre", 1, 5);
		}

		public void LoadBall(int lv)
		{
			var go = TMonoSingleton<AutumnPoolMgr>.S.Allocate("BallPre");
			go.transform.SetParent(transform);
			go.ResetTrs();

			// Ball size comes from the level's sizeRate in the table.
			go.transform.localScale = Vector3.one * TDBallInfoTable.GetData(lv).sizeRate;
			go.transform.position = StartPos.position;

			BallBase ball = go.GetComponent<BallBase>();
			ball.EnableCollider(false);

			if (ball != null)
			{
				ball.serializeNO = DataClassHandler<GameData>.data.AddSerNo();

				// The ball becomes the held ball only when its appear animation completes, so
				// touches made during the animation are ignored.
				ball.Appear(lv, true, () =>
				{
					m_CurBallInHand = ball;
					ShowGuideLine(true);
				});
			}
			SaveData();
		}

		/// <summary>
		/// Rebuilds a saved ball at its stored position and rotation. It goes straight into the
		/// scene list with checks on, without the appear callback and without becoming the held
		/// ball.
		/// </summary>
		Transform LoadBallByData(int lv, Vector3 pos, Vector3 rot)
		{
			var go = TMonoSingleton<AutumnPoolMgr>.S.Allocate("BallPre");
			go.transform.SetParent(transform);
			go.ResetTrs();
			Log.i("size =:" + TDBallInfoTable.GetData(lv).sizeRate);
			go.transform.localScale = Vector3.one * TDBallInfoTable.GetData(lv).sizeRate;
			go.transform.position = pos;
			go.transform.eulerAngles = rot;

			BallBase ball = go.GetComponent<BallBase>();

			if (ball != null)
			{
				ball.Appear(lv, false, null);
				ball.canCheck = true;
				m_lstBallInScene.Add(ball);
			}
			return go.transform;
		}


		public void LoadAnyBall()
		{	
			// Any held ball is recycled first, so the AnyBall replaces it instead of waiting
			// behind it.
			if (m_CurBallInHand != null)
			{
				TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
				m_CurBallInHand = null;
			}
			var go = TMonoSingleton<AutumnPoolMgr>.S.Allocate("AnyBallPre");
			go.transform.SetParent(transform);
			go.ResetTrs();

			// Fixed scale of 80 rather than a size from the level table.
			go.transform.localScale = Vector3.one * 80;
			go.transform.position = StartPos.position;

			AnyBall ball = go.GetComponent<AnyBall>();
			ball.EnableCollider(false);

			if (ball != null)
			{
				ball.Appear(1, true, () =>
				{
					m_CurBallInHand = ball;
					ShowGuideLine(true);
				});
			}
			SaveData();
		}

		public void LoadForceBall()
		{
			if (m_CurBallInHand != null)
			{
				TMonoSingleton<AutumnPoolMgr>.S.Recycle(m_CurBallInHand.gameObject);
				m_CurBallInHand = null;
			}
			var go = TMonoSingleton<AutumnPoolMgr>.S.Allocate("ForceBallPre");
			go.transform.SetParent(transform);
			go.ResetTrs();

			go.transform.localScale = Vector3.one * 80;
			go.transform.position = StartPos.position;

			ForceBall ball = go.GetComponent<ForceBall>();
			ball.EnableCollider(false);

			if (ball != null)
			{
				ball.Appear(1, true, () =>
				{
					m_CurBallInHand = ball;
					ShowGuideLine(true);
				});
			}
			SaveData();
		}

		void InitGameScene()
		{
			//初始化
			DataClassHandler<GameData>.data.lstBall.ForEach(b =>
			{
				// Saved position and rotation are comma-separated strings that are parsed back
				// into vectors.
				LoadBallByData(b.level, Helper.String2Vector3(b.posVec, ','), Helper.String2Vector3(b.rotVec, ','));
			});
			// curMaxLv must be set before GetCreateLv picks the first ball's level.
			curMaxLv = GetMaxLevel();

			LoadBall(GetCreateLv());
		}


		void OnTouchDown(Gesture ges)
		{
			if (m_GuideHand.activeInHierarchy)
			{
				DOTween.Kill(m_GuideHand.transform);
				m_GuideHand.SetActive(false);
			}

			if (isGamePause)
			{
				return;
			}
			if (isGameOver)
			{
				return;
			}
			if (m_CurBallInHand == null)
			{
				return;
			}

			if (TMonoSingleton<UIMgr>.S.HasTopPanelInPanel(UIID.GamingPanel))
			{
				return;
			}
			// A press that starts on a Button is remembered, so the matching touch up does not
			// drop the ball.
			if (EasyTouch.instance.GetFirstUIElement(ges.startPosition) != null)
			{
				if (EasyTouch.instance.GetFirstUIElement(ges.startPosition).GetComponent<Button>() != null)
				{
					clickbutton = true;
					return;
				}
			}
			clickbutton = false;
			// Horizontal drag since the touch began, clamped to ±350 and scaled to the X range: a
			// 175-pixel drag right gives 175/350*250 = 125, and a 350-pixel drag left gives -250.
			float dis = Mathf.Clamp(ges.position.x - ges.startPosition.x, -350f, 350);
			float value = 0f;
			if (dis > 0)
			{
				value = dis / 350 * m_XMax;
			}
			else
			{
				value = dis / -350 * m_XMin;
			}

			if (m_CurBallInHand != null)
			{
				m_CurBallInHand.transform.SetLocalX(value);
				// The guide line follows the ball so it shows where the ball will fall.
				m_GuideLine.transform.SetLocalX(value);
			}
		}

		void OnTouchUp(Gesture ges)
		{
			if (isGamePause)
			{
				return;
			}
			if (isGameOver)
			{
				return;
			}
			if (TMonoSingleton<UIMgr>.S.HasTopPanelInPanel(UIID.GamingPanel))
			{
				return;
			}
			if (clickbutton)
			{
				return;
			}
			// A tap on a ball already in play is forwarded to that ball, whether or not a ball is
			// held.
			var normalRay = TMonoSingleton<UIMgr>.S.uiRoot.uiCamera.ScreenPointToRay(ges.position);
			var normalRayHit = Physics2D.Raycast(normalRay.origin, normalRay.direction, 1000);
			if (normalRayHit.collider != null)
			{
				if (normalRayHit.collider.GetComponent<BallBase>() != null)
				{
					normalRayHit.collider.GetComponent<BallBase>().OnBallClick();
				}
			}

			if (m_CurBallInHand == null)
			{
				return;
			}

			if (TMonoSingleton<UIMgr>.S.HasTopPanelInPanel(UIID.GamingPanel))
			{
				return;
			}


			m_CurBallInHand.AllowDrop();
			// AnyBall and ForceBall are dropped but not tracked; they are recycled through
			// RecycleAnyBall and RecycleForceBall, which leave the list untouched.
			if (!m_CurBallInHand.GetType().Equals(typeof(AnyBall)) && !m_CurBallInHand.GetType().Equals(typeof(ForceBall)))
			{
				m_lstBallInScene.Add(m_CurBallInHand);
			}
			m_CurBallInHand = null;

			ShowGuideLine(false);

			SaveData();

			// After ballCd seconds a new ball is spawned, unless one has been put in hand in the
			// meantime.
			createTimer = TMonoSingleton<Timer>.S.Post2Scale((int i) =>
			{
				if (m_CurBallInHand == null)
				{
					LoadBall(GetCreateLv());
				}
			}, ballCd);
		}

		public void RecycleBall(BallBase ball)
		{
			m_lstBallInScene.Remove(ball);
			TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
			SaveData();
		}

		public void RecycleAnyBall(AnyBall ball)
		{
			TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
			SaveData();
		}

		public void RecycleForceBall(ForceBall ball)
		{
			TMonoSingleton<AutumnPoolMgr>.S.Recycle(ball.gameObject);
			SaveData();
		}

		/// <summary>
		/// Each save also retries a waiting red ball request. With none waiting, the counter stays
		/// at zero. Otherwise one request is taken and ShowRedBall runs again, which puts the
		/// request back when no level 7 ball exists yet, so it waits until such a ball appears.
		/// </summary>
		public void SaveData()
		{
			DataClassHandler<GameData>.data.SaveBallInScene(m_lstBallInScene);

			if (m_SaveRedBall > 0)
			{
				--m_SaveRedBall;
				ShowRedBall();
			}
			else
			{
				m_SaveRedBall = 0;
			}
		}

		/// <summary>
		/// Flags are set on tracked balls only; the held ball is unaffected.
		/// </summary>
		public void EnableAllCheck(bool enable)
		{
			m_lstBallInScene.ForEach(b =>
			{
				b.canCheckFlag = enable;
			});
		}

		public void EnableAllCheckCol(bool enable)
		{
			m_lstBallInScene.ForEach(b =>
			{
				b.canCheck = enable;
			});
		}

		public void ForceAllBall()
		{
			m_lstBallInScene.ForEach(b =>
			{
				b.AddForce();
			});
		}

		/// <summary>
		/// Returns false only when the held ball's type is exactly AnyBall, since the type
		/// comparison is exact and subclasses do not match.
		/// </summary>
		public bool CanShowAnyBall()
		{
			if (m_CurBallInHand == null)
			{
				return true;
			}
			if (m_CurBallInHand.GetType().Equals(typeof(AnyBall)))
			{
				return false;
			}
			return true;
		}

		public bool CanShowForceBall()
		{
			if (m_CurBallInHand == null)
			{
				return true;
			}
			if (m_CurBallInHand.GetType().Equals(typeof(ForceBall)))
			{
				return false;
			}
			return true;
		}


		public void GameOver()
		{
			// Pause is cleared before the repeat guard, so a second call still unpauses.
			isGamePause = false;
			if (isGameOver)
			{
				return;
			}
			isGameOver = true;
			// Cancelling the pending spawn keeps a new ball from appearing after the game ends.
			if (createTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(createTimer);
			}

			DataClassHandler<GameData>.data.gamingData.ClearProgress();
			DataClassHandler<GameData>.data.gamingData.ClearScore();

			m_lstBallInScene.ForEach(b =>
			{
				TMonoSingleton<AutumnPoolMgr>.S.Recycle(b.gameObject);
			});
			m_lstBallInScene.Clear();
			curMaxLv = 1;
			if (m_CurBallInHand != null)
			{
				m_CurBallInHand.Recycle();
				m_CurBallInHand = null;
				ShowGuideLine(false);
			}

			// Saving after the list is cleared stores an empty scene, so no balls are restored
			// next time.
			SaveData();
		}

		/// <summary>
		/// With needClear false the saved layout is kept. Otherwise an empty list is saved while
		/// the balls stay in the scene and in memory.
		/// </summary>
		public void GamePause(bool needClear = true)
		{
			isGamePause = true;
			if (createTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(createTimer);
			}

			EnableAllCheckCol(false);
			if (!needClear)
			{
				return;
			}
			DataClassHandler<GameData>.data.SaveBallInScene(new List<BallBase>());
		}

		public void Revive()
		{
			List<BallBase> lstBallWaitDel = new List<BallBase>();
			if (m_lstBallInScene.Count > 0)
			{
				m_lstBallInScene.ForEach(b =>
				{
					// Balls at or below curMaxLv - 4, clamped to 5..10, are removed: with curMaxLv
					// 12 that means level 8 and below, and with curMaxLv 3 it means level 5 and
					// below.
					if (b.level <= Mathf.Clamp(curMaxLv - 4, 5, 10))
					{
						lstBallWaitDel.Add(b);
					}
				});

				// Balls are collected first because RecycleBall removes entries from the list
				// being iterated.
				if (lstBallWaitDel.Count > 0)
				{
					lstBallWaitDel.ForEach(b =>
					{
						RecycleBall(b);
					});
				}
			}
			SaveData();

			if (m_CurBallInHand != null)
			{
				m_CurBallInHand.Recycle();
				m_CurBallInHand = null;
				ShowGuideLine(false);
			}
			// The remaining balls get a push before play resumes.
			ForceAllBall();

			GameResume();
		}

		public void GameResume()
		{
			isGameOver = false;
			isGamePause = false;
			EnableAllCheckCol(true);
			if (m_CurBallInHand == null)
			{
				// Spawns a ball after one second, and only if nothing is held by then.
				TMonoSingleton<Timer>.S.Post2Scale(i =>
				{
					if (m_CurBallInHand == null)
					{
						LoadBall(GetCreateLv());
					}
				}, 1f);
			}

		}


		void ShowGuideLine(bool enable)
		{
			m_GuideLine.gameObject.SetActive(enable);
			if (enable)
			{
				m_GuideLine.transform.SetLocalX(0);
			}
		}


		int GetMaxLevel()
		{
			if (m_lstBallInScene.Count == 0 || m_lstBallInScene == null)
			{
				return 1;
			}
			// Sorts the scene list in place by ascending level, which also reorders the tracked
			// balls; the last entry holds the highest level.
			m_lstBallInScene.Sort((a, b) => a.level.CompareTo(b.level));
			return m_lstBallInScene[m_lstBallInScene.Count - 1].level;
		}

		/// <summary>
		/// Calls onFound on the first ball of the given level and returns true if one was found.
		/// onFound must be set when a match can exist.
		/// </summary>
		bool GetTarBall(int level, System.Action<BallBase> onFound = null)
		{
			if (m_lstBallInScene.Count == 0 || m_lstBallInScene == null)
			{
				return false;
			}

			bool isCanFind = true;
			// ForEach cannot break, so the flag skips every ball after the first match.
			m_lstBallInScene.ForEach(b =>
			{
				if (!isCanFind)
				{
					return;
				}
				if (b.level == level)
				{
					onFound(b);
					isCanFind = false;
				}
			});
			return !isCanFind;
		}

		/// <summary>
		/// Count of red ball requests still waiting for a level 7 ball; SaveData retries them.
		/// </summary>
		int m_SaveRedBall = 0;

		public void ShowRedBall()
		{
			if (!GetTarBall(7, (b) => { b.ChangeTo128(true); }))
			{
				m_SaveRedBall++;
			}
		}

		int GetCreateLv()
		{
			// The spawn level range grows with curMaxLv: at 1 the bounds passed are 1 and 5, at 12
			// they are 3 and 7, and they never exceed 7 and 8.
			return RandomHelper.Range(Mathf.Clamp(curMaxLv - 9, 1, 7), Mathf.Clamp(curMaxLv - 6, 4, 7) + 1);
		}


		void UpdateMaxLevel(int key, params object[] para)
		{
			curMaxLv = GetMaxLevel();
		}

		/// <summary>
		/// Real-time seconds before the reward for a combo of 3 or 4 can show again.
		/// </summary>
		float redBagCd = 120f;

		bool isAllowBag = true;

		bool isCheckCombo = false;
		int comboTimer;
		/// <summary>
		/// Each call adds one to comboNum and restarts a 0.4-second window. Once 0.4 seconds pass
		/// with no further call, the total is judged and reset. A total of 3 or 4 opens the credit
		/// panel at most once per redBagCd, and the cooldown starts even when the level pass panel
		/// blocks the panel. A total of 5 or more opens it with no cooldown. Both cases need
		/// dailyComboTimes of at most 500.
		/// </summary>
		public void CheckCombo()
		{
			isCheckCombo = true;
			comboNum++;
			if (comboTimer > 0)
			{
				TMonoSingleton<Timer>.S.Cancel(comboTimer);
			}
			comboTimer = TMonoSingleton<Timer>.S.Post2Scale(i =>
			{
				isCheckCombo = false;
				if (comboNum >= 3)
				{
					Log.i("combo");
					if (comboNum <= 4)
					{
						if (DataClassHandler<GameData>.data.gamingData.dailyComboTimes <= 500)
						{
							//增加cd
							if (isAllowBag)
							{
								isAllowBag = false;
								if (!TMonoSingleton<UIMgr>.S.HasPanelActiveInScene(UIID.LevelPassPanel))
								{
									TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditReadpackPopPanel);
								}
								TMonoSingleton<Timer>.S.Post2Really(index =>
								{
									isAllowBag = true;
								}, redBagCd);
							}
						}
					}
					else
					{
						if (DataClassHandler<GameData>.data.gamingData.dailyComboTimes <= 500)
						{
							if (!TMonoSingleton<UIMgr>.S.HasPanelActiveInScene(UIID.LevelPassPanel))
							{
								TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditReadpackPopPanel);
							}
						}
					}
				}
				comboNum = 0;
			}, 0.4f);
		}
	}
}
