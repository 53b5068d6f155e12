using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Shares the player's invitation code and link, and counts today's share.
    /// </summary>
    public class CreditMgr : TMonoSingleton<CreditMgr>
    {
        public void DoShare()
        {
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(Define.EVT_SHARE);
            TSingleton<SocialMgr>.S.ShareTextWithURL("邀请好友",
                string.Format("我的邀请码:{0}", DataClassHandler<CreditLocalData>.data.inviteCode), CreditHttpConfig.shareLink);
            DataClassHandler<CreditLocalData>.data.DoShareBonus();
        }
    }
}
