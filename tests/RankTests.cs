using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
using Xunit;

public class RankTests : GameTest
{
    private static int ProvinceId(string name) => ConfigLoader.GetConfigsList<ProvinceConfig>().Find(p => p.Province == name).id;

    private static string Row(int place, string part) => Text($"RankPanel/rankContent/{place}/{part}");

    [Fact]
    public void TheRankListsTheSampleRegionsByScoreAndMarksTheSavedRegion()
    {
        WXBase.StorageSetIntSync("UserArea", ProvinceId("广东"));
        Start();
        Click("GamePanel/rankBtn");

        // The sample regions are sorted by score (10, 8, 5) regardless of which region is saved.
        Assert.Equal(new[] { "湖北", "广东", "湖南" }, Enumerable.Range(0, 3).Select(i => Row(i, "Area")));
        Assert.Equal(new[] { "10", "8", "5", "3", "3", "1" }, Enumerable.Range(0, 6).Select(i => Row(i, "Number")));
        Assert.Equal(new[] { "紫气东来", "万福金安", "大富大贵", "前程似锦", "前程似锦", "前程似锦" }, Enumerable.Range(0, 6).Select(i => Row(i, "State")));
        var colors = Field<List<Color>>(Panel<RankPanel>(UIPanelType.RankPanel), "colors");
        // Places 0 to 2 use their own colors from the list, and from place 3 on the rank number is
        // white.
        Assert.Equal(colors[2], MainScene.Find("RankPanel/rankContent/2/RankNum").GetComponent<Text>().color);
        Assert.Equal(Color.white, MainScene.Find("RankPanel/rankContent/3/RankNum").GetComponent<Text>().color);
        Assert.Equal(colors[3], MainScene.Find("RankPanel/rankContent/5/State").GetComponent<Text>().color);
        Assert.Single(MainScene.Find("RankPanel/rankContent/0/Effect").Cast<Transform>());
        // The icon marks the saved region, 广东, at place 1, not the region at the top.
        Assert.True(Shown("RankPanel/rankContent/1/Icon"));
        Assert.False(Shown("RankPanel/rankContent/0/Icon"));
    }

    [Fact]
    public void OnlyMoreThanFiftyHiddenPressesUploadTheProvince()
    {
        var sent = new List<string>();
        WXBase.cloud.Register("setRankData", data =>
        {
            sent.Add(data);
            return "{}";
        });
        Start();
        Click("GamePanel/rankBtn");

        // Fifty presses send nothing; only the 51st uploads, and only once.
        for (var i = 0; i < 50; i++) MainScene.Click("RankPanel/cheatBtn");
        Assert.Empty(sent);
        MainScene.Click("RankPanel/cheatBtn");

        // No region is saved yet, so the upload sends 未知.
        Assert.Equal(new[] { "{\"content\":\"未知\"}" }, sent);
    }

    [Fact]
    public void ChoosingARegionSavesItGreysTheButtonAndMarksTheRank()
    {
        var manager = Start();
        Click("GamePanel/rankBtn");
        Click("RankPanel/changeBtn");
        var provinces = ConfigLoader.GetConfigsList<ProvinceConfig>();
        Assert.Equal(provinces.Select(p => p.Province), provinces.Select((p, i) => Text($"SelectAreaPanel/content/{i}/Area")));

        // A region's entry in the list sits at its id minus 1.
        Click("SelectAreaPanel/content/" + (ProvinceId("湖南") - 1));
        Click("SelectAreaPanel/changeBtn");

        Assert.Equal(ProvinceId("湖南"), manager.GetIntData(manager.keyUserArea));
        Assert.Equal("湖南", Text("SelectAreaPanel/curArea"));
        Assert.False(Shown("SelectAreaPanel/changeBtn"));
        Assert.True(Shown("SelectAreaPanel/grayChangeBtn"));
        // 湖南 is at place 2 in the sample rank, so the mark moves there from 广东's place.
        Assert.True(Shown("RankPanel/rankContent/2/Icon"));
        Assert.False(Shown("RankPanel/rankContent/1/Icon"));
    }

    [Fact]
    public void ChangeWithNoRegionPressedSavesNothing()
    {
        var manager = Start();
        Click("GamePanel/rankBtn");
        Click("RankPanel/changeBtn");

        Click("SelectAreaPanel/changeBtn");

        // Pressing change without picking a region writes no key and leaves the panel open.
        Assert.False(manager.HasKey(manager.keyUserArea));
        Assert.Equal("未知", Text("SelectAreaPanel/curArea"));
        Assert.Contains("== SelectAreaPanel ==", MainScene.Screen());
    }

    [Fact]
    public void TheFriendsRankOpensAndCloses()
    {
        Start();
        Click("GamePanel/friendsRankBtn");
        Assert.Contains("== FriendsRankPanel ==", MainScene.Screen());

        Click("FriendsRankPanel/closeBtn");

        Assert.DoesNotContain("== FriendsRankPanel ==", MainScene.Screen());
    }
}
