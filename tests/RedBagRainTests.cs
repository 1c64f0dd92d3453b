using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
using Xunit;

public class RedBagRainTests : GameTest
{
    [Fact]
    public void TitlesCaughtInTheRainAddToThoseAlreadyHeld()
    {
        var manager = Start();
        // Every title config starts with 5 held; the final total of 8 * 5 assumes eight titles
        // exist.
        foreach (var title in ConfigLoader.GetConfigsList<TitleConfig>()) manager.AddStringDicData(manager.keyHadTitle, title.id, 5);
        UIManager.Instance.PushPanel(UIPanelType.RedBagRainPanel);
        PlayerLoop.Frame();

        Click("RedBagRainPanel/startBtn");
        for (var i = 0; i < 10; i++) Click("RedBagRainPanel/getBtn");
        var caught = int.Parse(Text("RedBagRainPanel/redBag/Text").TrimStart('+'));
        // Running out the effect time ends the rain; only then are the caught titles added.
        PlayerLoop.Run(manager.adEffect.clickRedBagCfg.EffectTime);

        Assert.True(caught > 0);
        // Held titles sum to the 40 seeded plus one per red bag caught.
        Assert.Equal(8 * 5 + caught, manager.GetDicIntData(manager.keyHadTitle).Values.Sum());
    }

    [Fact]
    public void TheRainOpensAfterATitleAndGivesEachTitleCaught()
    {
        // Written to storage before Start so the game reads it at load.
        WXBase.StorageSetIntSync("RedBag", 1);
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        PlayerLoop.Run(21);
        Click("GamePanel/redBag");
        // Pins the next roll below 20 so the red bag click takes the path this test checks.
        NextRoll(roll => roll < 20);
        Click("GetBlessNamePanel/closeBtn");
        Assert.True(Shown("GamePanel/redBagAdBar"));
        Assert.True(manager.adEffect.isRedBagAdCD);
        Assert.Same(manager.bgms[1], manager.bgmAudio.clip);

        Click("RedBagRainPanel/startBtn");
        for (var i = 0; i < 10; i++) Click("RedBagRainPanel/getBtn");
        var caught = int.Parse(Text("RedBagRainPanel/redBag/Text").TrimStart('+'));
        // Three seconds in the countdown reads 6, and the result button is still hidden.
        PlayerLoop.Run(3);
        Assert.Equal("6", Text("RedBagRainPanel/countdown"));
        Assert.False(Shown("RedBagRainPanel/okBtn"));
        // The other 7 seconds carry the countdown past zero, when the result replaces the buttons.
        PlayerLoop.Run(7);

        Assert.Equal($"本轮抢到{caught}个红包", Text("RedBagRainPanel/resultCnt"));
        Assert.True(Shown("RedBagRainPanel/resultCnt"));
        Assert.False(Shown("RedBagRainPanel/getBtn"));
        Assert.False(Shown("RedBagRainPanel/countdown"));
        var rows = MainScene.Find("RedBagRainPanel/content").Cast<Transform>().Where(row => row.gameObject.activeSelf).ToList();
        Assert.Equal(caught, rows.Sum(row => int.Parse(row.Find("Count").GetComponent<Text>().text.TrimStart('x'))));
        // One title from the blessing popup plus one per red bag caught.
        Assert.Equal(1 + caught, manager.GetDicIntData(manager.keyHadTitle).Values.Sum());
        foreach (var name in rows.Select(row => row.Find("Name").GetComponent<Text>().text).Where(manager.randomTitles.ContainsKey))
            Assert.True(Lit(name));
        Click("RedBagRainPanel/okBtn");
        Assert.DoesNotContain("== RedBagRainPanel ==", MainScene.Screen());
        Assert.Same(manager.bgms[0], manager.bgmAudio.clip);
    }
}
