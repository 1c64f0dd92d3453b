using UnityEngine;
using Xunit;

public class UtilTests
{
    [Fact]
    public void ParseStringToColorScalesEachPartTo255()
    {
        Assert.Equal(new Color(1, 1, 1, 1), Util.ParseStringToColor("(255,255,255,255)"));
        Assert.Equal(new Color(1, 0, 0.2f, 1), Util.ParseStringToColor("(255,0,51,255)"));
    }
}
