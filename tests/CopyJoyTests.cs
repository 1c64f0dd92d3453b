using UnityEngine;
using Xunit;

public class CopyJoyTests : GameTest
{
    [Fact]
    public void SharingAddsThePointsOnceAndTheCooldownOutlivesARestart()
    {
        var manager = Start();
        Click("ReadyPanel/closeBtn");
        Click("GamePanel/copyJoyBtn");
        Assert.Equal("分享给好友，获得20点祈福值", Text("CopyJoyPanel/content"));
        Assert.Equal("0/1", Text("CopyJoyPanel/shareTxt"));

        Click("CopyJoyPanel/shareBtn");
        Assert.Equal("1/1", Text("CopyJoyPanel/shareTxt"));
        // Levels 1 and 2 need 10 each, so 20 points land on level 3 with 0 left over.
        Assert.Equal(3, manager.CurLevel);
        PlayerLoop.Clear();

        manager = Start();
        Click("ReadyPanel/closeBtn");
        Click("GamePanel/copyJoyBtn");
        Click("CopyJoyPanel/shareBtn");

        // After a restart the share still counts as 1/1 and adds nothing to the level or the tap
        // count.
        Assert.Equal("1/1", Text("CopyJoyPanel/shareTxt"));
        Assert.Equal(3, manager.CurLevel);
        Assert.Equal(0, manager.CurClickCnt);
    }
}
