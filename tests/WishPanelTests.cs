/*
 * Covers the wish panel: typing a wish with banned words filtered, spending a wish token to store
 * it, and recording the first wish day only once. It also checks that the chosen icon survives a
 * restart. Tokens are seeded under the Wish storage key before Start, and the Wish helper types
 * the text and then presses the cost button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
using Xunit;

public class WishPanelTests : GameTest
{
    private static void Wish(string text)
    {
        Assert.True(MainScene.Type("WishPanel/inputField", text));
        Click("WishPanel/costBtn");
    }

    [Fact]
    public void AWishWithATokenIsStoredWithoutBannedWordsAndSpendsTheToken()
    {
        // Two tokens allow two stored wishes, so the third attempt is refused.
        WXBase.StorageSetIntSync("Wish", 2);
        var manager = Start();
        Click("GamePanel/wishBtn");

        MainScene.Type("WishPanel/inputField", "愿望：平安笨蛋喜乐");
        // The banned word is removed as the text is typed, before anything is spent.
        Assert.Equal("愿望：平安喜乐", Text("WishPanel/inputField/textComponent"));
        Click("WishPanel/costBtn");

        Assert.Equal(new List<string> { "愿望：平安喜乐" }, manager.GetStringListData(manager.keyBlessingContents));
        Assert.Equal("x1", Text("WishPanel/redBagCnt"));
        // After spending, the field resets to the bare prompt and the token count drops from x2 to
        // x1.
        Assert.Equal("愿望：", Text("WishPanel/inputField/textComponent"));
        Assert.True(manager.GetIntData(manager.keyFirstWishDay) > 0);
        // Overwriting the first wish day with 1000 shows that a later wish leaves an existing
        // value unchanged.
        manager.SaveIntData(manager.keyFirstWishDay, 1000);
        Wish("愿望：万事如意");
        Assert.Equal(1000, manager.GetIntData(manager.keyFirstWishDay));
        Assert.Equal("x0", Text("WishPanel/redBagCnt"));
        Wish("愿望：没有机会了");
        // With no tokens left the third wish is not stored, so the list still holds two.
        Assert.Equal(2, manager.GetStringListData(manager.keyBlessingContents).Count);
    }

    [Fact]
    public void AnEmptyWishOrTheBarePromptSpendsNothing()
    {
        WXBase.StorageSetIntSync("Wish", 1);
        var manager = Start();
        Click("GamePanel/wishBtn");

        // Whitespace and the bare prompt both count as empty: nothing is stored, the list stays
        // null and the single token is kept.
        Wish("  ");
        Wish("愿望：");

        Assert.Null(manager.GetStringListData(manager.keyBlessingContents));
        Assert.Equal(1, manager.GetIntData(manager.keyRedBagWish));
    }

    [Fact]
    public void TheRefreshButtonCyclesTheIconAndTheChoiceIsKept()
    {
        Start();
        Click("GamePanel/wishBtn");
        Click("WishPanel/refreshBtn");
        Click("WishPanel/refreshBtn");
        // Clearing the loop and starting again rebuilds the panel, so the icon must come from
        // saved state.
        PlayerLoop.Clear();

        Start();
        Click("GamePanel/wishBtn");

        var icons = Field<List<Sprite>>(Panel<WishPanel>(UIPanelType.WishPanel), "icons");
        // Two refresh clicks leave icon 2 after the restart, and one more click wraps back to 0.
        Assert.Same(icons[2], MainScene.Find("WishPanel/icon").GetComponent<Image>().sprite);
        Click("WishPanel/refreshBtn");
        Assert.Same(icons[0], MainScene.Find("WishPanel/icon").GetComponent<Image>().sprite);
    }
}
