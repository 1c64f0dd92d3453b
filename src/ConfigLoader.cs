/*
 * Caches JSON config tables by Resources path and loads each one on first request. A table is a
 * TextAsset parsed by JsonUtility into Configs<T> and indexed by each entry's id. The getters
 * return one entry, or copy the table into a new Dictionary or List. A failed load is not cached,
 * so the next call tries again.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConfigLoader
{
    /// <summary>
    /// Path to (id to entry); entries are stored as Config and cast back to T on read.
    /// </summary>
    static Dictionary<string, Dictionary<int, Config>> configs = new Dictionary<string, Dictionary<int, Config>>();

    static bool LoadConfigs<T>(string path) where T : Config
    {
        string fileContent = null;
        try
        {
            // A missing resource makes Load return null, so reading .text throws and lands in the
            // catch.
            fileContent = Resources.Load<TextAsset>(path).text;
        }
        catch (System.Exception)
        {
            Debug.LogError("配置表:" + path + " 不存在。");
            return false;
        }


        Configs<T> configList = UnityEngine.JsonUtility.FromJson<Configs<T>>(fileContent);

        // A duplicate id fails the load and drops the partial table, so no call uses it.
        configs[path] = new Dictionary<int, Config>();
        foreach (var item in configList.info)
        {
            try
            {
                configs[path].Add(item.id, item);
            }
            catch (System.Exception)
            {
                Debug.LogError($"配置表:{path} ID：{item.id}重复。");
                configs.Remove(path);
                return false;
            }
        }
        return true;
    }

    public static T GetConfig<T>(int id) where T : Config
    {
        // The path comes from T's short type name, e.g. AdConfig gives Configs/Json/AdConfig.
        return GetConfig<T>(ConfigPath.GetPath<T>(), id);
    }

    public static List<T> GetConfigsList<T>() where T : Config
    {
        return GetConfigsList<T>(ConfigPath.GetPath<T>());
    }

    /// <summary>
    /// 需要传入路径
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static T GetConfig<T>(string path, int id) where T : Config
    {
        if (!configs.ContainsKey(path))
        {
            if (!LoadConfigs<T>(path))
                return null;
        }

        // A missing id logs and returns null, as does a failed load, so callers must check for
        // null.
        if (configs[path].ContainsKey(id))
            return (T)configs[path][id];
        else
        {
            Debug.LogError($"配置表:{path} ID：{id}不存在。");
            return null;
        }
    }

    public static Dictionary<int, T> GetConfigs<T>() where T : Config
    {
        return GetConfigs<T>(ConfigPath.GetPath<T>());
    }

    /// <summary>
    /// 需要传入路径
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Dictionary<int, T> GetConfigs<T>(string path) where T : Config
    {
        // Callers get a new container, so adding or removing entries leaves the cache alone; the
        // entries themselves are the cached objects.
        Dictionary<int, T> dic = new Dictionary<int, T>();
        if (!configs.ContainsKey(path))
        {
            if (!LoadConfigs<T>(path))
                return null;
        }

        foreach (var item in configs[path])
        {
            dic.Add(item.Key, (T)item.Value);
        }
        return dic;
    }

    public static List<T> GetConfigsList<T>(string path) where T : Config
    {
        List<T> list = new List<T>();
        if (!configs.ContainsKey(path))
        {
            if (!LoadConfigs<T>(path))
                return null;
        }

        foreach (var item in configs[path])
        {
            list.Add((T)item.Value);
        }
        return list;
    }
}
