/*
 * Shows a coin leaderboard: on open it requests the top 50 users from the server, appends entries
 * from remote config, sorts all of them by coin value descending and feeds a list view fixed at 50
 * cells. It also shows the player's own rank, found by matching the stored user id, and the
 * player's current points.
 */
using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditRankPanel : AbstractPanel
	{
		/// <summary>
		/// Holds the coin value as a string and parses it through Helper.String2Int for sorting.
		/// </summary>
		public class RankData
		{
			public string id;
			public string name;
			public string value;
			public int valueInt { get { return Helper.String2Int(value); } }

			public RankData(string name, string value, string id = "")
			{
				this.id = id;
				this.name = name;
				this.value = value;
			}
		}

		[SerializeField]
		private Text m_TxtCoin;

		[SerializeField]
		private Text m_TxtSelf;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private ScrollRect m_Scroll;

		[SerializeField]
		private USimpleListView m_LstView;

		private List<RankData> m_LstRankDatas;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_LstRankDatas = new List<RankData>();
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			m_LstView.SetCellRenderer(OnCellRenderer);
			// Clearing on every open keeps a reopen from adding server and config entries a second
			// time.
			m_LstRankDatas.Clear();

			TSingleton<CreditServerMgr>.S.RequestUserRanking(50, (data) =>
			{
				if(data.data != null && data.data.Count > 0)
				{
					for(int i = 0; i < data.data.Count; i++)
					{
						m_LstRankDatas.Add(new RankData(data.data[i].name, data.data[i].coin.ToString(), data.data[i].id));
					}
				}
				if (TSingleton<CreditRemoteConfMgr>.S.rankingParamHandler != null && TSingleton<CreditRemoteConfMgr>.S.rankingParamHandler.GetRankDatas() != null)
				{
					m_LstRankDatas.AddRange(TSingleton<CreditRemoteConfMgr>.S.rankingParamHandler.GetRankDatas());
				}
				// Sorts descending by parsed value, so values 300, 120 and 900 end up ordered 900,
				// 300, 120.
				m_LstRankDatas.Sort((a, b) =>
				{
					return b.valueInt.CompareTo(a.valueInt);
				});
				// The cell count is always 50; cells past the end of the list get null data, and
				// entries past 50 are not drawn.
				m_LstView.SetDataCount(50);
				// Searches the whole merged list, so the shown rank can be above 50 even when that
				// row is not drawn.
				int selfRank = FindSelfRank();
				m_TxtSelf.text = string.Format("我的排名:{0}", selfRank < 0 ? "未上榜" : selfRank.ToString());
				m_TxtCoin.text = DataClassHandler<CreditLocalData>.data.strPt;
			}, false, "coin");
		}

		/// <summary>
		/// Returns the 1-based position of the first entry whose id equals the stored user id, or
		/// -1 when the id is empty or not found.
		/// </summary>
		private int FindSelfRank()
		{
			for (int i = 0; i < m_LstRankDatas.Count; i++)
			{
				if (!string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) && m_LstRankDatas[i].id == DataClassHandler<CreditLocalData>.data.userId)
				{
					return i + 1;
				}
			}
			return -1;
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
		}

		private void OnCellRenderer(Transform trsRoot, int index)
		{
			CreditRankItemBase item = trsRoot.GetComponent<CreditRankItemBase>();
			// Cells without a CreditRankItemBase component are left untouched.
			if (null == item)
			{
				return;
			}
			item.SetItem(this, index, index < m_LstRankDatas.Count ? m_LstRankDatas[index] : null);
		}
	}
}
