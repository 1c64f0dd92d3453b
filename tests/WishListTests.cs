/*
 * Exercises the wish list panel. It covers paging through stored wishes one per page, the day
 * counter taken from the first wish day, and keeping the page across a close and reopen. It also
 * covers cycling the backgrounds and sharing a picture to disk. Each test seeds data through the
 * manager before opening the panel from the game panel, so the panel reads it on opening.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WishListTests : GameTest
{
    [Fact]
    public void TheListPagesOneWishAtATimeWithTheDayCountAndCyclesTheBackgrounds()
    {
        var manager = Start();
        foreach (var wish in new[] { "愿望：一", "愿望：二", "愿望：三" }) manager.AddStringListData(manager.keyBlessingContents, wish);
        // The first wish day is set 36 hours back as a Unix time; that is 1.5 days, which shows as
        // day 002.
        manager.SaveIntData(manager.keyFirstWishDay, (int)manager.ConvertToUnixOfTime(DateTime.Now.AddHours(-36)));

        Click("GamePanel/wishListBtn");
        Assert.Equal("1/3", Text("WishListPanel/PageTxt"));
        Assert.Equal("祈福第002天", Text("WishListPanel/wishDayTxt"));
        // Three clicks from page 1 of 3 stop at 3/3 rather than wrapping, and three clicks back
        // stop at 1/3.
        for (var i = 0; i < 3; i++) Click("WishListPanel/rightPageBtn");
        Assert.Equal("3/3", Text("WishListPanel/PageTxt"));
        Assert.Equal("愿望：三", Text("WishListPanel/wishContent/0/WishContent"));
        for (var i = 0; i < 3; i++) Click("WishListPanel/leftPageBtn");
        Assert.Equal("1/3", Text("WishListPanel/PageTxt"));
        Assert.Equal("愿望：一", Text("WishListPanel/wishContent/0/WishContent"));

        Click("WishListPanel/refreshBtn");
        // Refresh moves from background 0 to 1 and hides the previous one.
        Assert.False(Shown("WishListPanel/selectBgs/0"));
        Assert.True(Shown("WishListPanel/selectBgs/1"));
    }

    [Fact]
    public void WithNoWishesTheListIsEmptyAndThePageButtonsDoNothing()
    {
        Start();
        Click("GamePanel/wishListBtn");
        Click("WishListPanel/rightPageBtn");
        Click("WishListPanel/leftPageBtn");

        // With no wishes the page reads 0/0, the content is blank, and the day shows 000 because
        // no first wish day is stored.
        Assert.Equal("0/0", Text("WishListPanel/PageTxt"));
        Assert.Equal("", Text("WishListPanel/wishContent/0/WishContent"));
        Assert.Equal("祈福第000天", Text("WishListPanel/wishDayTxt"));
    }

    [Fact]
    public void ARevisitShowsTheWishOfTheKeptPage()
    {
        var manager = Start();
        manager.AddStringListData(manager.keyBlessingContents, "愿望：一");
        manager.AddStringListData(manager.keyBlessingContents, "愿望：二");
        Click("GamePanel/wishListBtn");
        // The page reached before closing is kept, so reopening shows page 2 and its wish.
        Click("WishListPanel/rightPageBtn");
        Click("WishListPanel/closeBtn");

        Click("GamePanel/wishListBtn");

        Assert.Equal("2/2", Text("WishListPanel/PageTxt"));
        Assert.Equal("愿望：二", Text("WishListPanel/wishContent/0/WishContent"));
    }

    [Fact]
    public void SharingWritesThePictureAndShowsTheRefreshButtonAgain()
    {
        Start();
        // The file is deleted first so the existence check can only pass if sharing writes it.
        var picture = Path.Combine(Application.persistentDataPath, "wish.png");
        File.Delete(picture);
        Click("GamePanel/wishListBtn");

        Click("WishListPanel/shareBtn");
        // One frame passes before the checks, by which the picture has been written and the
        // refresh button is visible again.
        PlayerLoop.Frame();

        Assert.True(File.Exists(picture));
        Assert.True(Shown("WishListPanel/refreshBtn"));
    }
}
