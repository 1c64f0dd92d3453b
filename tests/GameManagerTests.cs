using System;
using System.Collections.Generic;
using UnityEngine;
using WeChatWASM;
using Xunit;

public class GameManagerTests : GameTest
{
    [Fact]
    public void ProgressLevelAndRedEnvelopesAreKeptForTheNextStart()
    {
        Start();
        Assert.Equal("0/10", Text("GamePanel/blessingCnt"));
        Click("ReadyPanel/closeBtn");
        // Twelve taps against the 10 that level 1 needs give level 2 at 2/10, plus one envelope.
        for (var i = 0; i < 12; i++) Click("GamePanel/goBtn");
        PlayerLoop.Clear();

        Start();

        Assert.Equal("2", Text("GamePanel/LvCnt"));
        Assert.Equal("2/10", Text("GamePanel/blessingCnt"));
        Assert.Equal("x1", Text("GamePanel/redBag/Text"));
    }

    [Fact]
    public void OneLargeGainChargesEachLevelAtItsOwnRequirement()
    {
        WXBase.StorageSetIntSync("Level", 5);
        WXBase.StorageSetIntSync("BlessingCnt", 8);
        var manager = Start();

        // 108 points pay for levels 5 to 9 (90 in all) and leave 18 toward level 10's 20. Gaining
        // one envelope per level makes 5.
        Assert.True(manager.AddBlessingCnt(100));

        Assert.Equal(10, manager.CurLevel);
        Assert.Equal(18, manager.CurClickCnt);
        Assert.Equal(20, manager.CurNeedExp);
        Assert.Equal(5, manager.CurRedBagCnt);
    }

    [Fact]
    public void AWeightedCountRollOnARunningTotalFallsIntoTheNextBucket()
    {
        var manager = Start();
        // ConstConfig 9 is "0,20|2,40|4,40": running totals 20, 60, 100.
        NextIntRoll(100, 20);
        // A roll of 20 equals the first running total and so falls into the 2 bucket; 19 stays in
        // the 0 bucket.
        Assert.Equal(2, manager.GetNeedFixCnt(9));
        NextIntRoll(100, 19);
        Assert.Equal(0, manager.GetNeedFixCnt(9));
    }

    [Fact]
    public void DictionaryStringsAppendNewKeysAndRebuildOnAChangedOne()
    {
        var manager = Start();
        manager.AddStringDicData("dic", 3, 1);
        manager.AddStringDicData("dic", 5, 2);
        Assert.Equal("3,1|5,2", manager.GetStringData("dic"));

        // Changing an existing key keeps its place in the string and does not append it again.
        manager.AddStringDicData("dic", 3, 9);

        Assert.Equal("3,9|5,2", manager.GetStringData("dic"));
        manager.SaveAllStringDicData("dic", new Dictionary<string, string>());
        Assert.Empty(manager.GetDicIntData("dic"));
    }

    [Fact]
    public void ListStringsJoinWithBarsAndABlankOneReadsAsNull()
    {
        var manager = Start();
        Assert.Null(manager.GetStringListData("list"));
        manager.AddStringListData("list", "a");
        manager.AddStringListData("list", "b");
        Assert.Equal("a|b", manager.GetStringData("list"));

        manager.SaveStringListData("list", new List<string> { "1", "x" });

        Assert.Equal(new List<string> { "1", "x" }, manager.GetStringListData("list"));
        // "x" cannot be read as an int, so the whole read throws.
        Assert.Throws<FormatException>(() => manager.GetIntListData("list"));
        manager.SaveStringListData("list", new List<string> { "1", "2" });
        Assert.Equal(new List<int> { 1, 2 }, manager.GetIntListData("list"));
    }
}
