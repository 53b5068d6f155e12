using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Egg draws: a draw picks a creditDrawRule row by weight and pays it; breaking an egg pays
    /// coins picked by weight from the drawItem rows.
    /// </summary>
    public class CreditDrawMgr : TSingleton<CreditDrawMgr>
    {
        /// <summary>
        /// Picks a rule by weight; a rule with a LimitCount above 0 that was drawn that often today
        /// is left out.
        /// </summary>
        public int GetRandomTarId()
        {
            CreditDrawData drawData = DataClassHandler<CreditLocalData>.data.drawData;
            List<TDCreditDrawRule> rules = TDCreditDrawRuleTable.dataList.FindAll(p =>
                p.limitCount <= 0 || drawData.lstDrawnIds.FindAll(id => id == p.id).Count < p.limitCount);

            return RandomHelper.PickByWeight(rules, p => p.weight).id;
        }

        /// <summary>
        /// Spends one of today's draws and pays the rule: coins through the server, fragments into
        /// the jackpot data.
        /// </summary>
        public void GetDrawReward(int drawId)
        {
            TDCreditDrawRule rule = TDCreditDrawRuleTable.GetData(drawId);
            CreditDrawData drawData = DataClassHandler<CreditLocalData>.data.drawData;
            drawData.dailyCount--;
            drawData.lstDrawnIds.Add(drawId);
            drawData.SetDataDirty();

            switch (rule.type.GetStringEnum<PropertyType>())
            {
                case PropertyType.Coin:
                    TSingleton<CreditServerMgr>.S.MissionSubmit("egg", rule.amount);
                    break;
                case PropertyType.CoinBagPiece:
                    DataClassHandler<CreditJackpotData>.data.AddCoinBagPiece(rule.amount);
                    break;
                case PropertyType.IphoneSuperPiece:
                    DataClassHandler<CreditJackpotData>.data.AddSuperPhoneChips(rule.amount);
                    break;
            }

            TSingleton<FloatMessage>.S.ShowMsg(rule.tips);
            TSingleton<EventSystem>.S.Send(CreditEventID.OnDrawComplete, drawId);
        }

        /// <summary>
        /// Spends one of today's egg breaks and returns the coins of a drawItem row picked by
        /// weight.
        /// </summary>
        public int GetBreakReward()
        {
            CreditDrawData drawData = DataClassHandler<CreditLocalData>.data.drawData;
            drawData.dailyBreakCount--;
            drawData.SetDataDirty();

            TDDrawItem item = RandomHelper.PickByWeight(TDDrawItemTable.dataList, p => p.weight);
            return item == null ? 0 : (int) item.amount;
        }
    }
}
