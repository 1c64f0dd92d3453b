using System.IO;
using UnityEngine;
using Xunit;

public class WishListTests : GameTest
{
    [Fact]
    public void ARevisitShowsTheWishOfTheKeptPage()
    {
        var manager = Start();
        manager.AddStringListData(manager.keyBlessingContents, "愿望：一");
        manager.AddStringListData(manager.keyBlessingContents, "愿望：二");
        Click("GamePanel/wishListBtn");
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
        var picture = Path.Combine(Application.persistentDataPath, "wish.png");
        File.Delete(picture);
        Click("GamePanel/wishListBtn");

        Click("WishListPanel/shareBtn");
        PlayerLoop.Frame();

        Assert.True(File.Exists(picture));
        Assert.True(Shown("WishListPanel/refreshBtn"));
    }
}
