using System.Linq;
using Xunit;

public class DropTests : GameTest
{
    [Fact]
    public void DropIdZeroGivesNothing()
    {
        Assert.Empty(Drop.RandomDropGroup(0));
    }

    [Fact]
    public void AFixedEntryComesFirstAndIsNotPutBackWhileAPutBackEntryRepeats()
    {
        // DropConfig 4: three from group 3, title 1 fixed and not put back, title 2 put back.
        Assert.Equal(new[] { 1, 2, 2 }, Drop.RandomDropGroup(4).Select(d => d.propID));
    }

    [Fact]
    public void EntriesNotPutBackAreDrawnOnceEachByItsOwnRoll()
    {
        var runs = 0;
        for (var seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var pool = Drop.RandomDropGroup(3).Select(d => d.propID).ToList();
            Assert.Equal(4, pool.Count);
            Assert.Equal(4, pool.Distinct().Count());
            if (pool[1] == pool[0] + 1) runs++;
        }
        // One roll picking the entries that follow its pick would make most pools runs.
        Assert.InRange(runs, 0, 9);
    }

    [Fact]
    public void GetRandomTakesDistinctEntriesUpToTheListLength()
    {
        var configs = ConfigLoader.GetConfigsList<DropGroupConfig>().Take(3).ToList();
        Assert.Equal(3, Drop.GetRandom(configs, 5).Distinct().Count());
        Assert.Empty(Drop.GetRandom(configs, 0));
    }
}
