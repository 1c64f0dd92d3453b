/*
 * Drives the treasure bag panel by clicking through it after the title store has been seeded with
 * Hold. It checks how held title counts are shown and paged. It also checks that the one-key
 * exchange spends one copy of each title for a wish only when every title is held, and otherwise
 * leaves everything untouched. Both tests call Hold before Start, so the manager loads the seeded
 * counts as it starts.
 */
using System.Linq;
using WeChatWASM;
using Xunit;

public class TreasureBagTests : GameTest
{
    /// <summary>
    /// Stores the held titles as id,count pairs joined by '|' under the HadTitle key; it must run
    /// before Start to be picked up.
    /// </summary>
    private static void Hold(string counts) => WXBase.StorageSetStringSync("HadTitle", counts);

    [Fact]
    public void TheBagListsEveryTitleSixAPageAndAFullSetExchangesForAWish()
    {
        // Eight titles are held, title 2 once and the rest twice, so exactly one full set can be
        // exchanged.
        Hold("1,2|2,1|3,2|4,2|5,2|6,2|7,2|8,2");
        var manager = Start();
        Click("GamePanel/trusureBagBtn");
        Assert.Equal("福星高照", Text("TreasureBagPanel/content/0/Button/Text"));
        Assert.Equal("002/1", Text("TreasureBagPanel/content/0/Button/Count"));
        Assert.Equal("001/1", Text("TreasureBagPanel/content/1/Button/Count"));
        Click("TreasureBagPanel/rightPageBtn");
        // Pages hold six entries, so the second page hides entry 5 and shows entry 6.
        Assert.False(Shown("TreasureBagPanel/content/5"));
        Assert.True(Shown("TreasureBagPanel/content/6"));
        Click("TreasureBagPanel/leftPageBtn");
        Assert.True(Shown("TreasureBagPanel/content/0"));

        Click("TreasureBagPanel/oneKeyBtn");

        // One set costs one of each title: title 2 goes from 1 to 0 and its key is removed, while
        // every other title goes from 2 to 1.
        var held = manager.GetDicIntData(manager.keyHadTitle);
        Assert.False(held.ContainsKey(2));
        Assert.All(held.Values, count => Assert.Equal(1, count));
        Assert.Equal(1, manager.GetIntData(manager.keyRedBagWish));
        // The reward counter stays at 1 when an exchange fails and reaches 2 after one set.
        Assert.Equal(2, manager.CurClickReward);
        Assert.Equal("兑换成功：兑换成功1个愿望", Text("TipsPanel/text"));
        // The shown counts are refreshed after the exchange, so entry 1 now reads 000/1.
        Assert.Equal("000/1", Text("TreasureBagPanel/content/1/Button/Count"));
    }

    [Fact]
    public void WithoutAFullSetTheExchangeOnlyTellsOfTheShortage()
    {
        // Only seven titles are held, so no full set exists even though there are spare copies.
        Hold("1,2|2,1|3,2|4,2|5,2|6,2|7,2");
        var manager = Start();
        Click("GamePanel/trusureBagBtn");

        Click("TreasureBagPanel/oneKeyBtn");

        Assert.Equal("祝福语数量不足，无法兑换", Text("TipsPanel/text"));
        // Nothing is spent: the counts still sum to 2 + 1 + 5×2 = 13.
        Assert.Equal(13, manager.GetDicIntData(manager.keyHadTitle).Values.Sum());
        Assert.Equal(0, manager.GetIntData(manager.keyRedBagWish));
        Assert.Equal(1, manager.CurClickReward);
    }
}
