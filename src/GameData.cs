/*
 * Holds the player's starting data as a ScriptableObject asset, edited in the Unity inspector and
 * read through its properties. It covers cat display entries, fortune level thresholds, ad reward
 * effect sets, blessing pattern unlocks and the fortune cost of a wish. Each property is a plain
 * pass-through to its serialized field. Setting a list property replaces the stored reference, and
 * the new value is saved into the asset only if Unity serializes the object afterwards. The nested
 * structs are marked Serializable so that Unity can store them and show them in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an entry to the editor's Create menu so that instances of this data can be made as asset
/// files.
/// </summary>
[CreateAssetMenu(menuName = "创建数据/创建玩家初始数据")]
public class GameData : ScriptableObject
{
    /// <summary>
    /// 猫出时的界面显示（福运树，名称，缩略图）
    /// </summary>
    [SerializeField,Header("猫显示数据")] private List<CatInfo> _CatInfoes;
    /// <summary>
    /// 福运等级UI数据
    /// </summary>
    [SerializeField, Header("福运等级数据")] private List<LevelData> _levelDatas;
    /// <summary>
    /// 福袋 4/7 广告奖励等级类型
    /// </summary>
    [SerializeField, Header("福袋 看广告效果 ")] private List<AdRewardType> _adRewardTypes;
    /// <summary>
    /// 福事 图案解锁
    /// </summary>
    [SerializeField, Header("福事 图案解锁")] private List<BlessingData> _blessingDatas;
    /// <summary>
    /// 愿望 注入福运消耗数量
    /// </summary>
    [SerializeField, Header("愿望 注入福运消耗数量")] private int _wishCost;
    #region 属性
    /// <summary>
    /// 猫出时的界面显示（福运树，名称，缩略图）
    /// </summary>
    public List<CatInfo> CatInfoes { get => _CatInfoes; set => _CatInfoes = value; }
    /// <summary>
    /// 福运等级UI数据
    /// </summary>
    public List<LevelData> LevelDatas { get => _levelDatas; set => _levelDatas = value; }
    /// <summary>
    /// 福袋 4/7 广告奖励等级类型
    /// </summary>
    public List<AdRewardType> AdRewardTypes { get => _adRewardTypes; set => _adRewardTypes = value; }
    /// <summary>
    /// 福事 图案解锁
    /// </summary>
    public List<BlessingData> BlessingDatas { get => _blessingDatas; set => _blessingDatas = value; }
    /// <summary>
    /// 愿望 注入福运消耗数量
    /// </summary>
    public int WishCost { get => _wishCost; set => _wishCost = value; }
    #endregion

    #region 子结构
    /// <summary>
    /// 猫信息
    /// </summary>
    [Serializable]
    public struct CatInfo
    {
        /// <summary>
        /// The entries sit in a list in inspector order, and nothing here requires ids to be unique
        /// or to match list positions.
        /// </summary>
        [Header("猫id")] public int id;
        [Header("缩略图 福事界面")] public Sprite sketch;
        [Header("主页左对联图片")] public Sprite left;
        [Header("主页右对联图片")] public Sprite right;
        [Header("主页背景")] public Sprite bg;
        [Header("主页标题文字图片")] public Sprite title;
        /// <summary>
        /// Holds a prefab or scene object reference rather than a sprite, unlike the other display
        /// fields.
        /// </summary>
        [Header("猫的spine")] public GameObject spine;
        /// <summary>
        /// Unity's deserializer does not call this constructor, so it only matters for entries
        /// built in code.
        /// </summary>
        public CatInfo(int id, Sprite sketch, Sprite left, Sprite right, Sprite bg, Sprite title, GameObject spine)
        {
            this.id = id;
            this.sketch = sketch;
            this.left = left;
            this.right = right;
            this.bg = bg;
            this.title = title;
            this.spine = spine;
        }
    }
    /// <summary>
    /// 福运等级
    /// </summary>
    [Serializable]
    public struct LevelData
    {
        /// <summary>
        /// 等级
        /// </summary>
        [Header("等级")] public int id;
        /// <summary>
        /// 称号名
        /// </summary>
        [Header("称号名")] public string name;
        /// <summary>
        /// 点击次数
        /// </summary>
        [Header("点击次数")] public int needExp;
        /// <summary>
        /// The parameters follow the field order except that award, declared after the constructor,
        /// comes last, which is also where the inspector shows it.
        /// </summary>
        public LevelData(int id, string name, int needExp, int award)
        {
            this.id = id;
            this.name = name;
            this.needExp = needExp;
            this.award = award;
        }
        /// <summary>
        /// 奖励点数
        /// </summary>
        [Header("奖励点数")] public int award;
    }
    /// <summary>
    /// 福事解锁
    /// </summary>
    [Serializable]
    public struct BlessingData
    {
        [Header("解锁图案")] public Sprite sprite;
        /// <summary>
        /// Gives the fortune amount needed before this sprite unlocks.
        /// </summary>
        [Header("解锁需要福运数量")] public int count;
        public BlessingData(Sprite sprite, int count)
        {
            this.sprite = sprite;
            this.count = count;
        }
    }
    /// <summary>
    /// 广告奖励效果 4/7 种类型
    /// </summary>
    [Serializable]
    public struct AdRewardType
    {
        [Header("效果id")] public int id;
        /// <summary>
        /// The percent fields are whole numbers as the header text says, so a value of 20 stands
        /// for 20 percent.
        /// </summary>
        [Header("许愿福运值效果提升 X %")] public int adBlessingUp;
        [Header("自动祈福 X 秒")] public int adAutoBlessSeconds;
        [Header("1分钟内，福运值提升 X %")] public int adLimitBlessingUp;
        /// <summary>
        /// Holds the bounds of the x to y range as list elements, for example [10, 50]. The data
        /// alone decides the list's length and order.
        /// </summary>
        [Header(" 获得 x ~ y 福运值")] public List<int> adGetBlessingRange;

        public AdRewardType(int id, int adBlessingUp, int adAutoBlessSeconds, int adLimitBlessingUp, List<int> adGetBlessingRange)
        {
            this.id = id;
            this.adBlessingUp = adBlessingUp;
            this.adAutoBlessSeconds = adAutoBlessSeconds;
            this.adLimitBlessingUp = adLimitBlessingUp;
            // Stores the caller's list reference, so later changes to that list show up in this
            // entry.
            this.adGetBlessingRange = adGetBlessingRange;
        }
    }

    #endregion

}
