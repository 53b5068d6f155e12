using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Picks the jackpot board's reward: a fragment whose ShotTime lists the current draw count
    /// comes out first; otherwise a row is picked by weight, leaving out fragments at their cap.
    /// </summary>
    public class CreditJackpotMgr : TSingleton<CreditJackpotMgr>
    {
        public int GetRandomDrawId()
        {
            CreditJackpotData data = DataClassHandler<CreditJackpotData>.data;
            List<TDCreditJackpotItem> items = new List<TDCreditJackpotItem>();
            for (int i = 0; i < TDCreditJackpotItemTable.dataList.Count; i++)
            {
                TDCreditJackpotItem item = TDCreditJackpotItemTable.dataList[i];
                CreditDrawItemData itemData = data.GetSingleDrawItemData(item.id);
                if (itemData != null && itemData.CheckIsMax())
                {
                    continue;
                }

                if (itemData != null && itemData.CheckIsShotTime(data.m_CurrentDrawnCount))
                {
                    return item.id;
                }

                items.Add(item);
            }

            return RandomHelper.PickByWeight(items, p => p.weight).id;
        }
    }
}
