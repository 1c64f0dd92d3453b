using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
using Xunit;

public class AdEffectTests : GameTest
{
    /// <summary>Starts, closes the ready popup and waits out every starting lockout (AdCD2).</summary>
    private static GameManager StartPastLockouts()
    {
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        // 21 seconds of play is enough to clear the starting lockouts;
        // BlessRollsWaitForTheLockoutAndTheChanceGrowsOnMisses shows that a winning bless roll
        // opens nothing before this.
        PlayerLoop.Run(21);
        return manager;
    }

    [Fact]
    public void AMissedRedEnvelopeRollRaisesTheChance()
    {
        var manager = StartPastLockouts();
        var ratio = manager.adEffect.clickRedBagCfg.Ratio;

        // A roll at or above the ratio is a miss.
        NextRoll(roll => roll >= ratio);
        manager.adEffect.OnClickRedBag();

        // A miss doubles the chance, so a ratio r becomes 2r.
        Assert.Equal(2 * ratio, Field<float>(manager.adEffect, "clickRedBagRatio"));
    }

    [Fact]
    public void TheCatEffectHidesWhenTheBlessDismissalBarRunsOut()
    {
        StartPastLockouts();
        NextRoll(roll => roll < 5);
        Click("GamePanel/goBtn");
        Click("BlessAdPanel/cancelBtn");
        Assert.True(Shown("GamePanel/blessCancelBar"));
        Assert.True(Shown("GamePanel/catEffect"));
        // Cancelled again from the bar, the bar restarts and still counts once.
        Click("GamePanel/blessCancelBar");
        Click("BlessAdPanel/cancelBtn");

        // The bar was restarted by the second cancel, and it must still run out within 10.5
        // seconds.
        PlayerLoop.Run(10.5f);

        Assert.False(Shown("GamePanel/blessCancelBar"));
        Assert.False(Shown("GamePanel/catEffect"));
    }

    [Fact]
    public void BlessRollsWaitForTheLockoutAndTheChanceGrowsOnMisses()
    {
        Start();
        Click("ReadyPanel/closeBtn");
        NextRoll(roll => roll < 5);
        Click("GamePanel/goBtn");
        Assert.DoesNotContain("== BlessAdPanel ==", MainScene.Screen());

        PlayerLoop.Run(21);
        NextRoll(roll => roll >= 10);
        Click("GamePanel/goBtn");
        Assert.DoesNotContain("== BlessAdPanel ==", MainScene.Screen());
        // After one miss the threshold is 10 instead of 5, so a roll from 5 to 9 now hits.
        NextRoll(roll => roll >= 5 && roll < 10);
        Click("GamePanel/goBtn");

        Assert.Contains("== BlessAdPanel ==", MainScene.Screen());
    }

    [Fact]
    public void TheBlessAdMultipliesTapsForItsEffectTime()
    {
        StartPastLockouts();
        NextRoll(roll => roll < 5);
        Click("GamePanel/goBtn");
        Assert.Equal("2", Text("BlessAdPanel/valueTxt"));
        Assert.Equal("20", Text("BlessAdPanel/effectTimeTxt"));

        Click("BlessAdPanel/adBtn");
        Click("GamePanel/goBtn");

        Assert.DoesNotContain("== BlessAdPanel ==", MainScene.Screen());
        Assert.True(Shown("GamePanel/blessAdBar"));
        // The tap that opened the panel counted 1 and this one counts 2 under the bless, which
        // makes 3. The larger 120 size marks the multiplied gain.
        Assert.Equal("3/10", Text("GamePanel/blessingCnt"));
        Assert.Equal("+2", Text("GamePanel/addParent/add1"));
        Assert.Equal(120, MainScene.Find("GamePanel/addParent/add1").GetComponent<Text>().fontSize);
        // Once the 20 second effect time is over, a tap counts 1 again (4/10) and shows in the
        // plain 72 size.
        PlayerLoop.Run(20);
        Click("GamePanel/goBtn");
        Assert.False(Shown("GamePanel/blessAdBar"));
        Assert.Equal("4/10", Text("GamePanel/blessingCnt"));
        Assert.Equal("+1", Text("GamePanel/addParent/add0"));
        Assert.Equal(72, MainScene.Find("GamePanel/addParent/add0").GetComponent<Text>().fontSize);
    }

    [Fact]
    public void TappingTheBlessDismissalBarReopensTheAdPanel()
    {
        StartPastLockouts();
        NextRoll(roll => roll < 5);
        Click("GamePanel/goBtn");
        Click("BlessAdPanel/cancelBtn");
        Assert.DoesNotContain("== BlessAdPanel ==", MainScene.Screen());

        Click("GamePanel/blessCancelBar");

        Assert.Contains("== BlessAdPanel ==", MainScene.Screen());
        // Watched from the bar, the bar is stopped and the cat effect ends with the bless effect.
        Click("BlessAdPanel/adBtn");
        Assert.False(Shown("GamePanel/blessCancelBar"));
        // 20.5 seconds outlasts the 20 second effect time shown on the panel.
        PlayerLoop.Run(20.5f);
        Assert.False(Shown("GamePanel/catEffect"));
    }

    [Fact]
    public void TheCatAdGivesExactlyTheShownPoints()
    {
        WXBase.StorageSetIntSync("BlessingCnt", 8);
        var manager = StartPastLockouts();
        NextRoll(roll => roll < 10);
        Click("GamePanel/cat");
        var point = int.Parse(Text("CatAdPanel/pointTxt"));
        Assert.InRange(point, 3, 5);

        Click("CatAdPanel/adBtn");

        Assert.Equal(2, manager.CurLevel);
        // 8 plus 3 to 5 always crosses the 10 needed, so level 2 holds the remainder. For example,
        // 8 + 4 - 10 = 2.
        Assert.Equal((8 + point - 10) + "/10", Text("GamePanel/blessingCnt"));
        Assert.DoesNotContain("== CatAdPanel ==", MainScene.Screen());
    }

    [Fact]
    public void RedBagAdPanelRunsTheLatestCallbacksAroundClosing()
    {
        Start();
        var prefab = Resources.Load<GameObject>("UIPanel/RedBagAdPanel");
        var panel = Object.Instantiate(prefab, GameObject.Find("Canvas").transform).GetComponent<RedBagAdPanel>();
        var group = panel.GetComponent<CanvasGroup>();
        var log = "";
        panel.Init(() => log += "old ad ", () => log += "old cancel ");
        // The second Init replaces the first, so neither old callback may show up in the log.
        panel.Init(() => log += "ad open:" + (group.alpha > 0) + " ", () => log += "cancel open:" + (group.alpha > 0));

        Click("RedBagAdPanel/adBtn");
        // Reopens the panel so that the cancel path can also be checked.
        panel.OnEnter();
        Click("RedBagAdPanel/cancelBtn");

        // The ad callback runs while the panel is still visible; the cancel callback runs only
        // after it has closed.
        Assert.Equal("ad open:True cancel open:False", log);
        Assert.Equal(0, group.alpha);
    }
}
