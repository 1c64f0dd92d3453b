using System.Collections.Generic;
using System.Reflection;
using WeChatWASM;
using Xunit;

public class PlatformTests : GameTest
{
    [Fact]
    public void TheAreaRankCallbackGetsTheRegionsUnderData()
    {
        var manager = Start();
        List<RankData> regions = null;
        WXBase.cloud.Register("getRank", data => "{\"data\":[{\"area\":\"广东\",\"score\":3},{\"area\":\"福建\",\"score\":1}]}");

        manager.CallGetAreaRank(result => regions = result);

        Assert.Equal(2, regions.Count);
        Assert.Equal("广东", regions[0].area);
        Assert.Equal(3, regions[0].score);
        // A result carrying errCode and no data gives the callback null.
        WXBase.cloud.Register("getRank", data => "{\"errCode\":1}");
        manager.CallGetAreaRank(result => regions = result);
        Assert.Null(regions);
    }

    [Fact]
    public void AFailedUserDataRequestStartsTheGameFromLocalStorage()
    {
        var manager = Start();
        // With storage emptied and no getUserData function registered, the call fails and the game
        // starts from local storage, which writes level 1.
        WXBase.StorageDeleteAllSync();

        typeof(GameManager).GetMethod("CallGetUserData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);

        Assert.Equal(1, WXBase.StorageGetIntSync("Level", 0));
    }

    [Fact]
    public void AGainedWishTokenSendsTokensPlusStoredWishesAsTheScore()
    {
        WXBase.StorageSetIntSync("Wish", 1);
        var manager = Start();
        manager.AddStringListData(manager.keyBlessingContents, "愿望：一");
        manager.AddStringListData(manager.keyBlessingContents, "愿望：二");

        manager.ChangeRedBagWish(1);

        // The stored 1 plus the gained 1 make 2 tokens, and the 2 stored wishes bring the score to
        // 4.
        Assert.Equal("4", WX.UserCloudStorage["score"]);
    }
}
