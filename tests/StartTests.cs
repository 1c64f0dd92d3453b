using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoadingTheMainSceneStartsOnLevelOneWithTheReadyPopup()
    {
        Start();
        // Read from the level 1 config so the test follows changes to ClickCnt.
        var needed = ConfigLoader.GetConfig<LevelConfig>(1).ClickCnt;

        Assert.Equal("1", Text("GamePanel/LvCnt"));
        Assert.Equal("0/" + needed, Text("GamePanel/blessingCnt"));
        Assert.Equal(needed.ToString(), Text("ReadyPanel/content"));
        Assert.Contains("== ReadyPanel ==", MainScene.Screen());
    }
}
