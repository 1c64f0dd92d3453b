using Xunit;

public class ConfigLoaderTests
{
    private class MissingConfig : Config
    {
    }

    [Fact]
    public void AMissingTableGivesNull()
    {
        Assert.Null(ConfigLoader.GetConfig<MissingConfig>(1));
        Assert.Null(ConfigLoader.GetConfigsList<MissingConfig>());
        Assert.Null(ConfigLoader.GetConfigs<MissingConfig>());
    }

    [Fact]
    public void AMissingIdGivesNullAndAPresentOneItsRow()
    {
        Assert.Null(ConfigLoader.GetConfig<TitleConfig>(999));
        Assert.Equal("福星高照", ConfigLoader.GetConfig<TitleConfig>(1).Name);
    }

    [Fact]
    public void ADuplicateIdFailsTheLoadEachTime()
    {
        // A duplicate id makes the whole table load give null, not a partial list.
        Assert.Null(ConfigLoader.GetConfigsList<TitleConfig>("Configs/Test/DuplicateTitles"));

        // Loading the same file again must fail again rather than return anything kept from the
        // first attempt.
        Assert.Null(ConfigLoader.GetConfigsList<TitleConfig>("Configs/Test/DuplicateTitles"));
    }
}
