/*
 * Pins down the Util parsing, weighted-pick, text and extension helpers by calling them directly
 * with small inputs. It covers the edge cases where each helper substitutes zero, skips a field or
 * throws. The weighted-pick test seeds UnityEngine.Random and calls NextIntRoll before each pick,
 * so its expectations depend on that order. The extension test needs a PlayerLoop.Frame before it
 * can check that a component was removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UtilTests : GameTest
{
    [Fact]
    public void ParseStringToColorScalesEachPartTo255()
    {
        // Each component is divided by 255, so 51 gives 51/255 = 0.2.
        Assert.Equal(new Color(1, 1, 1, 1), Util.ParseStringToColor("(255,255,255,255)"));
        Assert.Equal(new Color(1, 0, 0.2f, 1), Util.ParseStringToColor("(255,0,51,255)"));
    }

    [Fact]
    public void DictionaryParsersReadEntriesAndRejectDuplicatesAndMissingFields()
    {
        Assert.Equal(new Dictionary<int, string> { [1] = "a", [2] = "b" }, Util.ParseStringToIntStringDictionary("1,a|2,b"));
        // A key or value that is not an integer becomes 0: x,5 gives key 0, and 3,y gives value 0.
        Assert.Equal(new Dictionary<int, int> { [0] = 5, [3] = 0 }, Util.ParseStringToIntIntDictionary("x,5|3,y"));
        Assert.Empty(Util.ParseStringToStringStringDictionary(null));
        // A repeated key throws instead of overwriting, and an entry with no comma, as b, throws
        // when its second field is read.
        Assert.Throws<ArgumentException>(() => Util.ParseStringToIntStringDictionary("1,a|1,b"));
        Assert.Throws<IndexOutOfRangeException>(() => Util.ParseStringToStringStringDictionary("a,1|b"));
    }

    [Fact]
    public void ListParsersSkipZeroOrRejectBadFieldsEachInItsOwnWay()
    {
        // The plain list parser drops fields that are not integers, while the nested parser keeps
        // them as 0.
        Assert.Equal(new List<int> { 3, 5 }, Util.ParseStringToIntList("3,x,5"));
        Assert.Equal(new List<List<int>> { new List<int> { 1, 0 }, new List<int> { 3 } }, Util.ParseStringToIntArray("1,x|3"));
        // An empty string still yields one inner list holding 0, whereas the float parser returns
        // nothing.
        Assert.Equal(new List<List<int>> { new List<int> { 0 } }, Util.ParseStringToIntArray(""));
        Assert.Empty(Util.ParseStringToFloatArray(""));
        Assert.Equal(new Vector3(1, 2, 3), Util.ParseStringToVector3("1|2|3"));
        Assert.Equal(new List<int> { 1, 2 }, Util.ParseStringToIntList("1|2", '|'));
        // With an explicit separator, a bad field throws instead of being skipped.
        Assert.Throws<FormatException>(() => Util.ParseStringToIntList("1|x", '|'));
    }

    [Fact]
    public void WeightedPicksNeverTakeAnEntryOfWeightZero()
    {
        // Each row is id,value,weight, and the whole chosen row is returned; with only the middle
        // row weighted, every seed must give it.
        for (var seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            Assert.Equal(new List<int> { 2, 7, 10 }, Util.ReturnStringToIntList("1,5,0|2,7,10|3,9,0"));
            Assert.Equal(new List<int> { 2, 7, 10 }, Util.ParseListsToIntList("1,5,0|2,7,10|3,9,0"));
        }
        // The rolls 3 and 4 sit on either side of the first row's weight of 4 out of a total of
        // 10, so 3 picks the first row and 4 picks the second.
        NextIntRoll(10, 3);
        Assert.Equal(new List<int> { 1, 5, 4 }, Util.ReturnStringToIntList("1,5,4|2,7,6"));
        NextIntRoll(10, 4);
        Assert.Equal(new List<int> { 2, 7, 6 }, Util.ReturnStringToIntList("1,5,4|2,7,6"));
    }

    [Fact]
    public void TextHelpersFormatTimesAndReplaceNumbers()
    {
        // There is no hour field, so 3600 seconds prints as 60:00, and 125 = 2×60 + 5 prints as
        // 02:05.
        Assert.Equal("02:05", Util.GetTimeString(125));
        Assert.Equal("60:00", Util.GetTimeString(3600));
        // Only the first number is read, and text without digits gives 0.
        Assert.Equal(12, Util.GetIntFromString("Lv 12 x 3"));
        Assert.Equal(0, Util.GetIntFromString("none"));
        Assert.Equal("Lv 4", Util.AddValueToString("Lv 3", 3, 1));
        Assert.Equal("1/10", Util.StringBuilder(1, "/", 10));
    }

    [Fact]
    public void ExtensionsAddOnceShuffleACopyAndMoveToTheEnd()
    {
        var go = new GameObject("target");
        var added = go.TryAddComponent<Floating>();
        // A second TryAddComponent returns the existing component rather than adding another.
        Assert.Same(added, go.TryAddComponent<Floating>());
        go.RemoveComponent<Floating>();
        // Removal only takes effect after a frame, so the check waits one.
        PlayerLoop.Frame();
        Assert.False(go.TryGetComponent<Floating>(out _));

        var list = new List<int> { 1, 2, 3, 4 };
        var shuffled = list.InsideOutAlgorithm();
        // The shuffle returns a new list: the source keeps its order and the result has the same
        // elements.
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, list);
        Assert.Equal(list, new SortedSet<int>(shuffled));
        // MoveLast takes 2 out of 1,2,3,4 and appends it.
        Assert.Equal(new List<int> { 1, 3, 4, 2 }, list.MoveLast(2));

        go.transform.SetActive(false);
        Assert.False(go.activeSelf);
        Assert.Equal("Floating", go.AddChildComponent<Floating>().name);
    }
}
