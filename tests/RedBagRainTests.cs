using System.Linq;
using UnityEngine;
using Xunit;

public class RedBagRainTests : GameTest
{
    [Fact]
    public void TitlesCaughtInTheRainAddToThoseAlreadyHeld()
    {
        var manager = Start();
        foreach (var title in ConfigLoader.GetConfigsList<TitleConfig>()) manager.AddStringDicData(manager.keyHadTitle, title.id, 5);
        UIManager.Instance.PushPanel(UIPanelType.RedBagRainPanel);
        PlayerLoop.Frame();

        Click("RedBagRainPanel/startBtn");
        for (var i = 0; i < 10; i++) Click("RedBagRainPanel/getBtn");
        var caught = int.Parse(Text("RedBagRainPanel/redBag/Text").TrimStart('+'));
        PlayerLoop.Run(manager.adEffect.clickRedBagCfg.EffectTime);

        Assert.True(caught > 0);
        Assert.Equal(8 * 5 + caught, manager.GetDicIntData(manager.keyHadTitle).Values.Sum());
    }
}
