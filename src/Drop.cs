/*
 * Picks drop entries from the configuration tables. RandomDropGroup reads a drop's string, where
 * the first number is how many picks to make and the second is the group to draw from. It first
 * takes that group's fixed entries, then makes weighted rolls over what remains. Entries without
 * isBack leave the pool once picked. GetRandom draws up to maxCnt distinct entries with equal
 * chance, using the same Unity random generator.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class Drop
{
    /// <summary>
    /// 根据随机组和随到的个数返回一个list
    /// </summary>
    /// <param name="id">一个表示掉落的整形</param>
    /// <returns></returns>
    public static List<DropGroupConfig> RandomDropGroup(int id)
    {
        // An id of 0 returns an empty list without reading any table.
        if (id == 0)
        {
            return new List<DropGroupConfig>();
        }
        var dropLevelString = ConfigLoader.GetConfig<DropConfig>(id).DorpGroupString;
        List<int> dropLevel = Util.ReturnStringToIntList(dropLevelString);
        List<DropGroupConfig> returnDropLevels = new List<DropGroupConfig>();
        // The parsed string must hold at least two numbers: index 0 is the pick count and index 1
        // the group id.
        int resNum = dropLevel[0];
        int dropResGroup = dropLevel[1];
        Dictionary<int, DropGroupConfig> totalDropGroupDic = ConfigLoader.GetConfigs<DropGroupConfig>();
        List<DropGroupConfig> dropGroup = new List<DropGroupConfig>();
        foreach (DropGroupConfig drop in totalDropGroupDic.Values)
        {
            if (drop.groupId == dropResGroup)
            {
                dropGroup.Add(drop);
            }
        }
        //固定掉落
        for (int i = 0; i < dropGroup.Count; i++)
        {
            // Fixed picks count against resNum; a fixed entry with isBack stays in the pool and
            // can be picked again by weight.
            if (dropGroup[i].isFixed)
            {
                returnDropLevels.Add(dropGroup[i]);
                resNum--;
                if (resNum == 0) return returnDropLevels;
                if (!dropGroup[i].isBack)
                {
                    dropGroup.Remove(dropGroup[i]);
                    // Remove shifts the next entry into slot i, so stepping back keeps it from
                    // being skipped.
                    i--;
                    if (dropGroup.Count == 0 && resNum != 0)
                    {
                        Debug.LogError("需求随机数量大于组数所含随机id.....");
                        return returnDropLevels;
                    }
                    if (dropGroup.Count == 0)
                    {
                        Debug.LogError("随机数量已消耗完.....");
                        return returnDropLevels;
                    }
                }
            }
        }


        // The total is taken after removals, so only the entries still in the pool are rolled
        // over.
        int maxWeight = 0;
        for (int j = 0; j < dropGroup.Count; j++)
        {
            maxWeight += dropGroup[j].dropWeight;
        }

        int loopCnt = 0;
        while (resNum > 0)
        {
            //比如1 三个值   dropGroup.Weight 3 3 12
            //每次从0~18之间随机1个值，依次减去配置的三个权重值
            int random = Random.Range(0, maxWeight);
            for (int j = 0; j < dropGroup.Count; j++)
            {
                if (random < dropGroup[j].dropWeight)
                {
                    returnDropLevels.Add(dropGroup[j]);
                    resNum--;
                    if (resNum == 0) return returnDropLevels;
                    if (!dropGroup[j].isBack)
                    {
                        //如果不放回则下次计算的时候 将次配置的权重从计算中移除
                        //减去随机到的组配置的百分比
                        maxWeight -= dropGroup[j].dropWeight;
                        dropGroup.Remove(dropGroup[j]);
                        j--;
                        if (dropGroup.Count == 0 && resNum != 0)
                        {
                            Debug.LogError("需求随机数量大于组数所含随机id.....");
                            return returnDropLevels;
                        }
                        if (dropGroup.Count == 0)
                        {
                            Debug.LogError("随机数量已消耗完.....");
                            return returnDropLevels;
                        }
                    }
                    // One roll gives one pick; the next pick takes a new roll.
                    break;
                }
                else
                {
                    random -= dropGroup[j].dropWeight;
                }
            }
            loopCnt++;
            // This caps the loop when no roll can pick an entry, as when every weight is 0 and the
            // roll 0 never falls below a weight.
            if (loopCnt > 1000)
            {
                Debug.LogError("掉落配置出错！！ 进入死循环 :" + id.ToString());
                break;
            }
        }
        // Past the cap the picks made so far, fixed ones included, are returned.
        return returnDropLevels;
    }

    /// <summary>
    /// Without replacement: pool holds unused indices, and each step removes one chosen uniformly.
    /// The result holds min(maxCnt, configs.Count) entries, and a maxCnt of 0 or less gives an
    /// empty list.
    /// </summary>
    public static List<DropGroupConfig> GetRandom(List<DropGroupConfig> configs,int maxCnt)
    {
        List<DropGroupConfig> res = new List<DropGroupConfig>();
        List<int> pool = new List<int>();
        int currCnt = 0;
        for(int i = 0;i < configs.Count;i++)
        {
            pool.Add(i);
        }
        while (currCnt < maxCnt && pool.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, pool.Count);
            res.Add(configs[pool[randomIndex]]);
            pool.RemoveAt(randomIndex);
            currCnt += 1;
        }
        return res;
    }

    public static string GetDropIconPath(DropGroupConfig dropGroup)
    {
        return string.Empty;
    }
}
