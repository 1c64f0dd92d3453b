using System.Linq;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
using Xunit;

public class GamePanelTests : GameTest
{
    [Fact]
    public void TheReadyPopupShowsTheLevelOneTapCountAndClosingItShowsTheTitles()
    {
        Start();
        Assert.Equal("10", Text("ReadyPanel/content"));
        Assert.False(Shown("GamePanel/titles/0"));

        Click("ReadyPanel/closeBtn");

        Assert.DoesNotContain("== ReadyPanel ==", MainScene.Screen());
        Assert.True(Shown("GamePanel/titles/0"));
    }

    [Fact]
    public void TapsFillTheBarAndReachingTheRequirementRaisesTheLevelWithAnEnvelope()
    {
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        for (var i = 0; i < 2; i++) Click("GamePanel/goBtn");
        Assert.Equal("2/10", Text("GamePanel/blessingCnt"));
        // 2 of the 10 points needed fill a fifth of the bar.
        Assert.Equal(0.2f, MainScene.Find("GamePanel/LvFill").GetComponent<Image>().fillAmount, 3);
        Assert.Equal("+1", Text("GamePanel/addParent/add0"));
        Assert.False(Shown("GamePanel/redBag"));

        // One tap now adds 10 on top of 2, which makes 12. That gives level 2 at 2/10, and the
        // third pop-up slot, add2, shows the gain.
        manager.CurClickReward = 10;
        Click("GamePanel/goBtn");

        Assert.Equal("2", Text("GamePanel/LvCnt"));
        Assert.Equal("2/10", Text("GamePanel/blessingCnt"));
        Assert.Equal("+10", Text("GamePanel/addParent/add2"));
        Assert.Equal("x1", Text("GamePanel/redBag/Text"));

        // After a second the earlier pop-ups are gone, so the next gain reuses add0 and it is the
        // only one shown.
        PlayerLoop.Run(1);
        Click("GamePanel/goBtn");
        Assert.Equal(new[] { "add0" }, MainScene.Find("GamePanel/addParent").Cast<Transform>().Where(add => add.gameObject.activeSelf).Select(add => add.name));
        Assert.Equal("+10", Text("GamePanel/addParent/add0"));
    }

    [Fact]
    public void OpeningAnEnvelopeGivesATitleThatLightsWhenThePopupCloses()
    {
        WXBase.StorageSetIntSync("RedBag", 1);
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        PlayerLoop.Run(21);
        var ratio = manager.adEffect.clickRedBagCfg.Ratio;

        NextIntRoll(100, 50);
        Click("GamePanel/redBag");
        var title = Text("GetBlessNamePanel/nameTxt");
        var id = ConfigLoader.GetConfigsList<TitleConfig>().Find(t => t.Name == title).id;
        Assert.Equal(1, manager.GetDicIntData(manager.keyHadTitle)[id]);
        Assert.False(Lit(title));
        Click("GetBlessNamePanel/closeBtn");

        Assert.True(Lit(title));
        Assert.False(Shown("GamePanel/redBag"));
        Assert.Equal(0, manager.GetIntData(manager.keyRedBag));
        // Opening the envelope rolls the red envelope ad: a miss raises the chance, a hit starts
        // the ad lockout.
        var rolled = Field<float>(manager.adEffect, "clickRedBagRatio") != ratio || manager.adEffect.isRedBagAdCD;
        Assert.True(rolled);
    }

    [Fact]
    public void CollectingThePoolStopsTappingGrantsAWishAndTheWishScreenStartsANewRound()
    {
        WXBase.StorageSetIntSync("RedBag", 60);
        WXBase.StorageSetStringSync("RandomTitles", "福星高照,1|万事如意,1|吉祥如意,1|心想事成,0");
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        var goBtn = MainScene.Find("GamePanel/goBtn").GetComponent<Button>();
        Assert.False(Shown("GamePanel/wishTwin"));
        Assert.False(Shown("GamePanel/wishTwinBlock"));
        // Opens envelopes until tapping stops; 60 is only an upper bound on how many it takes.
        for (var i = 0; i < 60 && goBtn.enabled; i++)
        {
            MainScene.Click("GamePanel/redBag");
            MainScene.Click("GetBlessNamePanel/closeBtn");
        }
        Assert.False(goBtn.enabled);
        Assert.True(Shown("GamePanel/wishTwin"));
        Assert.True(Shown("GamePanel/wishTwinBlock"));
        Assert.Equal(1, manager.GetIntData(manager.keyRedBagWish));

        Click("GamePanel/wishTwin");

        Assert.True(goBtn.enabled);
        Assert.All(manager.randomTitles.Values, lit => Assert.Equal("0", lit));
        Assert.False(Shown("GamePanel/wishTwin"));
        Click("WishPanel/closeBtn");
        Click("GamePanel/goBtn");
        // The new round starts from zero, so one tap shows 1/10.
        Assert.Equal("1/10", Text("GamePanel/blessingCnt"));
    }

    [Fact]
    public void TheResetAdGivesANewPoolTheResetPointsAndTheReadyPopup()
    {
        WXBase.StorageSetStringSync("RandomTitles", "福星高照,1|万事如意,0|吉祥如意,0|心想事成,0");
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        Click("GamePanel/resetBtn");

        Click("ResetPanel/adBtn");

        Assert.All(manager.randomTitles.Values, lit => Assert.Equal("0", lit));
        // The reset ad starts the bar at 5 points.
        Assert.Equal("5/10", Text("GamePanel/blessingCnt"));
        Assert.Contains("== ReadyPanel ==", MainScene.Screen());
        Assert.DoesNotContain("== ResetPanel ==", MainScene.Screen());
    }

    [Fact]
    public void AutoClickShowsTheHotPotAndCountsDownWithOneFloorPerReward()
    {
        Start();
        Assert.False(Shown("GamePanel/hotPotBtn"));

        Panel<GamePanel>(UIPanelType.GamePanel).AutoClick();
        // One second into a countdown from 30 leaves 29.
        PlayerLoop.Run(1);

        var countdown = MainScene.Find("GamePanel/hotPotBtn/countDown").GetComponent<MMCountdown>();
        Assert.True(Shown("GamePanel/hotPotBtn"));
        Assert.Equal(30, countdown.CountdownFrom);
        Assert.Equal(0.2f, countdown.Floors[0].FloorValue);
        Assert.Equal(29, Field<float>(countdown, "currentTime"), 3);
    }
}
