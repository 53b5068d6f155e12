namespace SydaTia.Game
{
    /// <summary>
    /// Panel ids of the game; the prefab and panel class of each id are named like the member.
    /// Each UI-id enum has its own range (EngineUI 1.., UIID 10.., CreditUI 400001..), as
    /// GamingPanel and DailyRewardsPanel compare FindTopPanel&lt;int&gt;() with UIID.LevelPassPanel
    /// and CreditUI.CreditRedpackPanel.
    /// </summary>
    public enum UIID
    {
        MainPanel = 10,
        GamingPanel = 11,
        WorldUIPanel = 12,
        TopPanel = 13,
        SettingPanel = 14,
        PrivacyPanel = 15,
        OfflinePanel = 16,
        LevelPassPanel = 17,
        LevelFailedPanel = 18,
        RevivePanel = 19,
        ShopPanel = 20,
        DailyRewardsPanel = 21,
        RulePanel = 22,
        PostPanel = 23,
        SlotPanel = 24,
        StarRewardsPanel = 25,
    }
}
