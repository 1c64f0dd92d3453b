/// <summary>
/// Each name is also the prefab path under Resources/UIPanel.
/// </summary>
public enum UIPanelType
{
    GamePanel,
    ReadyPanel,
    GetBlessNamePanel,
    BlessAdPanel,
    CatAdPanel,
    RedBagRainPanel,
    WishPanel,
    WishListPanel,
    RankPanel,
    SelectAreaPanel,
    FriendsRankPanel,
    CopyJoyPanel,
    TreasureBagPanel,
    ResetPanel,
    SettingPanel,
    InfoPanel,
    TipsPanel,
    BlessingPanel,
    BlessingBagPanel,
}
