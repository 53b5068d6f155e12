/*
 * Holds the withdraw options, the points each one needs and a record of claimed mission ids.
 * InitAll builds the options from the local table on the first run, or reattaches saved ones to
 * the recorder; UpdateNetData replaces them from the server. CheckLimitItems then closes any
 * option whose claims in lstRecords reach its limit.
 */
using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditWithdrawData : DataDirtyHandler
    {
        /// <summary>
        /// 当前现金和邮币兑换比例
        /// </summary>
        public int todayRatio = 10000;
        public bool hasWithdraw;

        public List<CreditWithdrawItemData> lstItems;
        
        /// <summary>
        /// Holds one mission id per AddRecord call, and repeated ids count toward that option's
        /// limit.
        /// </summary>
        public List<string> lstRecords = new List<string>(); 

        public void InitAll()
        {
            if (lstItems == null)
            {
                lstItems = new List<CreditWithdrawItemData>();

                // Each table row becomes an option whose cash is parsed from the row's text; its
                // points are copied straight from the row.
                for (var i = 0; i < TDCreditWithdrawTable.dataList.Count; ++i)
                {
                    var conf = TDCreditWithdrawTable.dataList[i];
                    var item = new CreditWithdrawItemData();
                    item.SetDirtyRecorder(m_Recorder);
                    item.cash = double.Parse(conf.cash);
                    item.needPt = conf.needPt;
                    item.SetDataDirty();
                    lstItems.Add(item);
                }
            }
            else
            {
                // Loaded items need the recorder attached again so their changes are saved.
                lstItems.ForEach(p => { p.SetDirtyRecorder(m_Recorder); });
            }

            SetDataDirty();
        }

        /// <summary>
        /// Server data replaces every option; the points needed are the ratio times the amount,
        /// e.g. 10000 times 0.3 gives 3000, rounded to an int.
        /// </summary>
        public void UpdateNetData(int ratio, CreditHttpPortData.Get_Withdraw_Info.SubData data)
        {
            todayRatio = ratio;

            lstItems.Clear();
            for (var i = 0; i < data.missions.Count; ++i)
            {
                var item = new CreditWithdrawItemData();
                item.SetDirtyRecorder(m_Recorder);
                item.cash = data.missions[i].amount;
                item.text = data.missions[i].text;
                item.desc = data.missions[i].description;
                item.needPt = (int) System.Math.Round(ratio * data.missions[i].amount);
                item.missionId = data.missions[i].id;
                item.limit = data.missions[i].limit;
                // Every option starts open, and CheckLimitItems then closes the ones already used
                // up.
                item.close = false;

                item.SetDataDirty();
                lstItems.Add(item);
            }

            CheckLimitItems();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditWithdrawInfoFetched);

            SetDataDirty();
        }

        public void CheckLimitItems()
        {
            if (lstItems == null)
            {
                return;
            }
            for (int i = 0; i < lstItems.Count; i++)
            {
                // Closed items are skipped, so a closed option stays closed.
                if (!lstItems[i].close)
                {
                    //check limit using records
                    int c = 0;
                    for (int j = 0; j < lstRecords.Count; j++)
                    {
                        if (lstRecords[j] == lstItems[i].missionId)
                        {
                            c++;
                        }
                    }

                    // A limit of zero or less, including the default -1, never closes an option. A
                    // limit of 2 with the id recorded twice closes it.
                    lstItems[i].close = (lstItems[i].limit > 0 && c >= lstItems[i].limit);
                    lstItems[i].SetDataDirty();
                }
            }

        }

        public void AddRecord(string missionId)
        {
            // The limit check runs again right away, so a used-up option closes at once.
            lstRecords.Add(missionId);
            CheckLimitItems();
            SetDataDirty();
        }
    }

    public class CreditWithdrawItemData : DataDirtyHandler
    {
        public double cash;
        public int needPt;
        public string text;
        public string desc;
        public string missionId;
        public bool close;
        /// <summary>
        /// The default of -1 means no limit under CheckLimitItems.
        /// </summary>
        public int limit = -1;
    }
}
