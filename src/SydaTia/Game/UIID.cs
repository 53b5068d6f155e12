namespace SydaTia.Game
{
    /// <summary>
    /// Panel ids of the game. The prefab and panel class of each id are named like the member.
    /// UI ids live in ranges of their own (EngineUI 1.., UIID 10.., CreditUI 400001..), so
    /// FindTopPanel&lt;int&gt;() names one panel: 17 is LevelPassPanel, which GamingPanel does not
    /// open again over itself, and 400023 is CreditUI.CreditRedpackPanel, whose own mix ad can be
    /// clicked over DailyRewardsPanel, which then keeps its ad.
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
