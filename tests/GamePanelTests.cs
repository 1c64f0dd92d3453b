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
}
