/*
 * Declares the JSON wrapper and row types for config tables and maps a config type to its
 * Resources path. Configs<T>.info is the field JsonUtility fills, and each row class adds its
 * columns to Config.
 */
using System.Collections.Generic;
using UnityEngine;

public class Configs<T>
    where T : Config
{
    public List<T> info;
}
public static class ConfigPath
{
    public static string GetPath(string name)
    {
        return "Configs/Json/" + name;
    }
    public static string GetPath<T>()
        where T : Config
    {
        // Example: a type whose ToString is Game.AdConfig maps to Configs/Json/AdConfig; a name
        // without dots is kept whole.
        return "Configs/Json/" + typeof(T).ToString().RemoveNameSpece();
    }

    public static string RemoveNameSpece(this string typeString)
    {
        string[] str = typeString.Split('.');
        return str[str.Length - 1];
    }
}

[System.Serializable]
public class AdConfig : Config
{
    /// <summary>
    /// AdEffect reads Type 1 as bless, 2 as red bag and 3 as cat. Ratio is the percent chance step,
    /// Value is an integer multiplier for bless or a two-number count range for cat, and AdCD2 is a
    /// two-number range for the random lockout.
    /// </summary>
    public int Type;
    public float Ratio;
    public int AdCD;
    public string Value;
    public int EffectTime;
    public int AdExistTime;
    public string AdCD2;
}

[System.Serializable]
public class ConstConfig : Config
{
    public float value;
    public string stringVal;
}

[System.Serializable]
public class DropConfig : Config
{
    public string DorpGroupString;
}

[System.Serializable]
public class DropGroupConfig : Config
{
    public int groupId;
    public int propID;
    public int configType;
    public int propCount;
    public int dropWeight;
    public bool isFixed;
    public bool isBack;
}

[System.Serializable]
public class LevelConfig : Config
{
    public string LevelRange;
    public int ClickCnt;
    public int DropID;
}

[System.Serializable]
public class ProvinceConfig : Config
{
    public string Province;
}

[System.Serializable]
public class ShareConfig : Config
{
    public string Content;
    public string ImageURL;
}

[System.Serializable]
public class ShieldingConfig : Config
{
    public string name;
}

[System.Serializable]
public class TitleConfig : Config
{
    public string Name;
    public int Exp;
    public int Star;
    public int Limit;
}

[System.Serializable]
public class TreasureBagConfig : Config
{
    public int Level;
    public int Exp;
    public int ClickCnt;
}
