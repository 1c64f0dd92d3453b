using UnityEngine;
using Xunit;

public class AdEffectTests : GameTest
{
    /// <summary>Starts, closes the ready popup and waits out every starting lockout (AdCD2).</summary>
    private static GameManager StartPastLockouts()
    {
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        PlayerLoop.Run(21);
        return manager;
    }

    [Fact]
    public void AMissedRedEnvelopeRollRaisesTheChance()
    {
        var manager = StartPastLockouts();
        var ratio = manager.adEffect.clickRedBagCfg.Ratio;

        NextRoll(roll => roll >= ratio);
        manager.adEffect.OnClickRedBag();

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

        PlayerLoop.Run(10.5f);

        Assert.False(Shown("GamePanel/blessCancelBar"));
        Assert.False(Shown("GamePanel/catEffect"));
    }
}
