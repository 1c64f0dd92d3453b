/// <summary>
/// Plain serializable data holders: a user's saved game state kept entirely as strings, a wrapper
/// for one piece of text content, and a rank entry pairing an area with an integer score.
/// </summary>
[System.Serializable]
public class GameUserData
{
    // Game settings / user state
    public string BlessingCnt;
    public string Level;
    public string BlessingContents;
    public string WishIconInd;
    public string RandomTitles;
    public string UnlcokCats;
    public string UsingCatId;
    public string TrusureBagExp;
    public string TrusureBagLevel;
    public string HadTitle;
    public string ClickReward;
    public string RedBag;
    public string RedBagWish;
    public string RedBagWishNew;
    public string ShareCDStartTime;
    public string FirstWishDay;
    public string AudioOpen;
    public string BGMOpen;
    public string UserArea;
}

[System.Serializable]
public class ContentBlock
{
    public string content;
}

// Data used by the rank system
[System.Serializable]
public class RankData
{
    public string area;
    /// <summary>
    /// Unlike every other field in these classes, score is an int, so serializers write it as a
    /// number rather than as text.
    /// </summary>
    public int    score;
}
