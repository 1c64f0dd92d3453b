/*
 * Runs the game's player state as a persistent singleton: it loads progress from key/value
 * storage, levels the player from accumulated blessing clicks, hands out red-envelope titles and
 * syncs the save with cloud functions. Awake picks a start path. On WebGL it first fetches the
 * cloud save, writes it into local storage and then runs GameInit. Otherwise GameInit runs at
 * once. Every read and write goes through the WXBase storage helpers, and dictionaries and lists
 * are stored as single delimited strings. The keys declared here are shared by the local save,
 * UploadSaveData and the cloud restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Inspector-assigned initial player data.
    /// </summary>
    [Header("玩家初始化数据")] public GameData gameData;
    public MMSoundManager soundManager;
    private WXUserInfoButton infoButton;
    public WXRewardedVideoAd ad;
    [SerializeField] private MMFeedbacks soundFeedbacks;
    [Header("红包雨是否必出 编辑器有效")] public bool redBagRainTest;
    /// <summary>
    /// Current player level. GameInit loads it from storage and treats a stored 0 as unset.
    /// </summary>
    public int CurLevel { get; set; } = 1;
    public Sprite headSprite { get; private set; }

    public string userName { get; private set; }

    public AdEffect adEffect;

    public int CurClickReward { get; set; } = 1;

    public AudioSource bgmAudio;

    public List<AudioClip> bgms;

    /// <summary>
    /// Storage keys for the save. UploadSaveData and CallGetUserData copy the same set of keys, so
    /// a key added here has to be added in both places to survive a cloud round trip.
    /// </summary>
    public readonly string keyBlessingCnt = "BlessingCnt";
    public readonly string keyLevel = "Level";
    public readonly string keyBlessingContents = "BlessingContents";
    public readonly string keyWishIconInd = "WishIconInd";
    public readonly string keyRandomTitles = "RandomTitles";
    public readonly string keyUnlcokCats = "UnlcokCats";

    public readonly string keyUsingCatId = "UsingCatId";

    public readonly string keyTrusureBagExp = "TrusureBagExp";

    public readonly string keyTrusureBagLevel = "TrusureBagLevel ";

    public readonly string keyHadTitle = "HadTitle";

    public readonly string keyClickReward = "ClickReward";

    public readonly string keyRedBag = "RedBag";

    public readonly string keyRedBagWish = "Wish";

    public readonly string keyRedBagWishNew = "WishNew";

    public readonly string keyShareCDStartTime = "ShareCDStartTime";

    public readonly string keyFirstWishDay = "FirstWishDay";

    public readonly string keyAudioOpen = "AudioOpen";

    public readonly string keyBGMOpen = "BGMOpen";

    public readonly string keyUserArea = "UserArea";

    public Action wishCallback;

    /// <summary>
    /// Blessing progress inside the current level. AddBlessingCnt compares it with CurNeedExp and
    /// subtracts the requirement on each level-up.
    /// </summary>
    public int CurClickCnt;
    /// <summary>
    /// Cached red-envelope count, kept equal to the stored keyRedBag value by GameInit and
    /// AddBlessingCnt.
    /// </summary>
    public int CurRedBagCnt;

    /// <summary>
    /// Clicks needed to finish the current level, taken from the LevelConfig whose range contains
    /// CurLevel.
    /// </summary>
    public int CurNeedExp { get; set; }

    private List<LevelConfig> levelConfigs;

    /// <summary>
    /// Id of the title drawn by the latest GetTitle call.
    /// </summary>
    public int getTitleId { get; private set; }

    /// <summary>
    /// Title name mapped to "0" while not yet obtained and "1" once obtained, persisted under
    /// keyRandomTitles.
    /// </summary>
    public Dictionary<string, string> randomTitles { get; private set; }

    private void Awake()
    {
        // Keeps this object and its state alive across scene loads.
        DontDestroyOnLoad(this);

        // As written IsWebGL returns false, which selects the GameInit branch. The WebGL branch
        // defers GameInit until the cloud reply arrives.
        if (IsWebGL())
        {
            InitWXSDK();
            CallGetUserData();
        }
        else
        {
            GameInit();
        }
    }

    /// <summary>
    /// Builds in-memory state from storage. It must run after any cloud restore, because it reads
    /// the values that restore writes.
    /// </summary>
    private void GameInit()
    {
        levelConfigs = ConfigLoader.GetConfigsList<LevelConfig>();
        // The stored values default to 0. A 0 is treated as a missing entry, so level and click
        // reward are seeded to 1 and saved.
        CurClickCnt = GetIntData(keyBlessingCnt, 0);
        CurLevel = GetIntData(keyLevel, 0);
        if (CurLevel == 0)
        {
            CurLevel = 1;
            SaveIntData(keyLevel, CurLevel);
        }

        var usingCatId = GetIntData(keyUsingCatId, 0);
        if (usingCatId == 0)
        {
            // Only storage is seeded here. The local variable is not used afterwards.
            SaveIntData(keyUsingCatId, 1);
        }

        //User Exp
        CurClickReward = GetIntData(keyClickReward, 0);
        if (CurClickReward == 0)
        {
            CurClickReward = 1;
            SaveIntData(keyClickReward, CurClickReward);
        }

        CurRedBagCnt = GetIntData(keyRedBag,  0);
        
        // InitData needs levelConfigs and the final CurLevel, so it runs after both are set.
        InitData();
        // GamePanel is pushed before the title setup, because SetRandomTitle fetches this panel
        // and updates it.
        UIManager.Instance.PushPanel(UIPanelType.GamePanel);
        randomTitles = GetDicStringData(keyRandomTitles);
        // A new or empty save gets a fresh random title pool.
        if (randomTitles == null || randomTitles.Count == 0) SetRandomTitle();
    }

    #region BGM
    private void Start()
    {
        // The WebGL path applies these settings after the cloud reply instead.
        if (!IsWebGL())
        {
            InitBgmVolumeSet();
        }
    }

    private void InitBgmVolumeSet()
    {
        // A missing key reads as 1, so sound and music start enabled on a new save.
        var audioOpen = GetIntData(keyAudioOpen,1)==1;
        UpdateAudio(audioOpen);
        var bgmOpen = GetIntData(keyBGMOpen,1)==1;
        UpdateBGM(bgmOpen);
    }

    public bool IsWebGL()
    {
        return false;
    }

    /// <summary>
    /// Swaps the clip into the first feedback and plays the whole feedback set. The first feedback
    /// must be an MMFeedbackSound, or the cast yields null and the assignment throws.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        (soundFeedbacks.Feedbacks[0] as MMFeedbackSound).Sfx = clip;
        soundFeedbacks.PlayFeedbacks();
    }

    #endregion


    /// <summary>
    /// Refreshes CurNeedExp for CurLevel. AddBlessingCnt calls it after each level increment so the
    /// next level uses its own requirement.
    /// </summary>
    private void InitData()
    {
        var value = GetTheLevelConfig(CurLevel);
        CurNeedExp = value.ClickCnt;
    }

    /// <summary>
    /// 获取等级配置
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private LevelConfig GetTheLevelConfig(int level)
    {
        // Scans configs in order and takes the first whose two-number LevelRange contains the
        // level. For example, with ranges 1–10 and 11–20, level 12 skips the first and matches the
        // second. A range that does not parse to exactly two numbers logs an error and is skipped.
        // When nothing matches, the last config is used.
        LevelConfig value = null;
        for (var i = 0; i < levelConfigs.Count; i++)
        {
            var intList = Util.ParseStringToIntList(levelConfigs[i].LevelRange);
            if (intList.Count == 2)
            {
                if (level < intList[0] || level > intList[1])
                    continue;

                value = levelConfigs[i];
                break;
            }

            Debug.LogError("LevelConfig 等级区间配置错误");
        }

        if (value == null) value = levelConfigs[levelConfigs.Count - 1];
        return value;
    }

    /// <summary>
    /// 升级检测
    /// </summary>
    /// <returns></returns>
    public bool AddBlessingCnt(int addVal)
    {
        var isLevelUp = false;
        // Example: count 8, need 10, add 25 gives 33. The first level-up leaves 23. If the next
        // level needs 15, a second level-up leaves 8, and if the one after needs 20 the loop stops
        // with two levels gained.
        CurClickCnt += addVal;
        var levelUpTimes = 0;
        while (CurClickCnt >= CurNeedExp)
        {
            CurLevel++;
            CurClickCnt -= CurNeedExp;
            levelUpTimes++;
            isLevelUp = true;
            // Each new level is charged at its own requirement.
            InitData();
        }

        // One red envelope is granted per level gained. Level and count are saved here.
        if (levelUpTimes > 0)
        {
            SaveIntData(keyLevel, CurLevel);
            CurRedBagCnt = AddIntData(keyRedBag, levelUpTimes);
        }

        // The leftover count is saved on every call, with or without a level-up.
        SaveIntData(keyBlessingCnt, CurClickCnt);
        return isLevelUp;
    }

    /// <summary>
    /// 获取称号
    /// </summary>
    public void GetTitle()
    {
        // Draws how many obtained titles config 9 wants and compares it with how many are already
        // lit. While fewer are lit, the title comes from the random pool. Otherwise it comes from
        // the level's drop group. randomTitles must already be filled by GameInit.
        var needRandomTitle = GetNeedFixCnt(9) > GetRandomTitleLighted();
        var title = string.Empty;
        if (needRandomTitle)
        {
            // Picks a uniform index into the pool and walks the dictionary to that position, since
            // a Dictionary has no indexer by position. The name found there is then matched to its
            // TitleConfig id.
            var randomId = UnityEngine.Random.Range(0, randomTitles.Count);
            var i = 0;

            foreach (var item in randomTitles)
            {
                if (i == randomId)
                {
                    var titleConfigs = ConfigLoader.GetConfigsList<TitleConfig>();
                    getTitleId = titleConfigs.Find(x => x.Name.Equals(item.Key)).id;
                    DebugManager.Log($"红包固定掉落称号id:{getTitleId}");
                    break;
                }

                i++;
            }
        }
        else
        {
            //根据title_id 对应的drop_id 来对应随机规则
            var id = GetTheLevelConfig(CurLevel).DropID;

            // Only the first entry of the drop result is used as the title.
            var dropGroupConfigs = Drop.RandomDropGroup(id);
            getTitleId = dropGroupConfigs[0].propID;
            DebugManager.Log($"红包随机掉落称号id:{getTitleId}");
        }

        var giftPopWindow =
            UIManager.Instance.PushPanel(UIPanelType.GetBlessNamePanel) as GetBlessNamePanel;
        title = ConfigLoader.GetConfig<TitleConfig>(getTitleId).Name;
        giftPopWindow.Init(title);

        // Marks a pool title as obtained and rewrites the whole pool string.
        if (randomTitles.ContainsKey(title))
        {
            randomTitles[title] = 1.ToString();
            SaveAllStringDicData(keyRandomTitles, randomTitles);
        }

        var hadTitle = GetDicIntData(keyHadTitle);
        var hadNum = 0;
        if (hadTitle.ContainsKey(getTitleId))
        {
            hadNum = hadTitle[getTitleId];
        }
        // Per-title ownership counts are kept under keyHadTitle as id→count and capped at 999.
        AddStringDicData(keyHadTitle, getTitleId, Math.Min(999, hadNum + 1)); //最大个数是 3 位数
    }

    /// <summary>
    /// 获得的titile数量
    /// </summary>
    /// <returns></returns>
    private int GetRandomTitleLighted()
    {
        // Counts pool entries whose value is "1", meaning titles already obtained.
        var lighted = 0;
        foreach (var item in randomTitles)
            if (item.Value.Equals(1.ToString()))
                lighted++;
        return lighted;
    }

    /// <summary>
    /// 概率获取随机称号数量
    /// </summary>
    /// /// <param name="id">1为概率根据，9为总数据 </param>
    /// <returns></returns>
    public int GetNeedFixCnt(int id)
    {
        // stringVal is parsed into pairs: index 0 is the count to return and index 1 is its
        // weight. Example: pairs (0,50),(1,30),(2,20) give running totals 50, 80 and 100, so a
        // roll of 85 returns 2.
        var config = ConfigLoader.GetConfig<ConstConfig>(id);
        var fixRateDatas = Util.ParseStringToIntArray(config.stringVal);

        var needFixCnt = 0;

        var totalProRate = 0;
        var staticProRate = new List<int>();

        foreach (var fixRateData in fixRateDatas)
        {
            totalProRate += fixRateData[1];
            staticProRate.Add(totalProRate);
        }

        // A roll in [0,total) takes the first running total above it. With the totals above, a
        // roll of 60 gives count 1 and a roll of 50 too. An empty config returns 0.
        var randomId = UnityEngine.Random.Range(0, totalProRate);
        for (var i = 0; i < staticProRate.Count; i++)
        {
            if (randomId < staticProRate[i])
            {
                needFixCnt = fixRateDatas[i][0];
                break;
            }
        }

        return needFixCnt;
    }

    #region save dic data key:value|key:value

    /// <summary>
    /// Sets one int pair in a stored string of pairs, with splitStrs[0] between key and value and
    /// splitStrs[1] between pairs. A missing or blank string starts a one-pair string. A new key is
    /// appended. An existing key forces the whole string to be rebuilt from the parsed dictionary.
    /// </summary>
    public void AddStringDicData(string key, int dicKey, int dicVal)
    {
        var val = GetStringData(key);
        if (string.IsNullOrWhiteSpace(val))
        {
            val = Util.StringBuilder(dicKey, Util.splitStrs[0], dicVal);
        }
        else
        {
            var dicIntData = GetDicIntData(key);
            if (dicIntData.ContainsKey(dicKey))
            {
                dicIntData[dicKey] = dicVal;
                val = string.Empty;
                var i = 0;
                foreach (var item in dicIntData)
                {
                    if (i == 0)
                        val = Util.StringBuilder(item.Key, Util.splitStrs[0], item.Value);
                    else
                        val = Util.StringBuilder(val, Util.splitStrs[1], item.Key, Util.splitStrs[0],
                            item.Value);

                    i++;
                }
            }
            else
            {
                val = Util.StringBuilder(val, Util.splitStrs[1], dicKey, Util.splitStrs[0], dicVal);
            }
        }

        SaveStringData(key, val);
    }

    /// <summary>
    /// Replaces the stored string with every pair of the dictionary. An empty dictionary stores an
    /// empty string.
    /// </summary>
    public void SaveAllStringDicData(string key, Dictionary<string, string> dic)
    {
        var val = string.Empty;
        var i = 0;
        foreach (var item in dic)
        {
            if (i > 0)
            {
                val = Util.StringBuilder(val, Util.splitStrs[1]);
            }

            val = Util.StringBuilder(val, item.Key, Util.splitStrs[0], item.Value);
            i++;
        }

        SaveStringData(key, val);
    }

    public Dictionary<int, int> GetDicIntData(string key)
    {
        // Parses the stored pair string back into a dictionary. Parsing is left to Util.
        return Util.ParseStringToIntIntDictionary(GetStringData(key));
    }

    public Dictionary<string, string> GetDicStringData(string key)
    {
        return Util.ParseStringToStringStringDictionary(GetStringData(key));
    }

    #endregion

    #region save int -- local storage

    public void SaveIntData(string key, int val)
    {
        WXBase.StorageSetIntSync(key, val);
    }

    public int GetIntData(string key, int defaultVal = 0)
    { 
        return WXBase.StorageGetIntSync(key, defaultVal);
    }

    /// <summary>
    /// Read-modify-write in which a missing key counts as 0. Returns the new total, which callers
    /// such as AddBlessingCnt cache.
    /// </summary>
    public int AddIntData(string key, int addVal)
    {
        var intVal = GetIntData(key);
        intVal = intVal + addVal;
        SaveIntData(key, intVal);
        return intVal;
    }

    public bool HasKey(string key)
    {
        return WXBase.StorageHasKeySync(key);
    }

    #endregion

    #region save list -- local storage

    /// <summary>
    /// Returns null, not an empty list, when the stored value is missing or blank. Callers such as
    /// SetUserCloudStorage check for null.
    /// </summary>
    public List<string> GetStringListData(string key)
    {
        List<string> list = null;

        var listData = GetStringData(key);
        if (!string.IsNullOrWhiteSpace(listData))
        {
            var splitData = listData.Split(Util.splitStrs[1]);
            if (splitData != null && splitData.Length > 0)
            {
                list = new List<string>();
                for (var i = 0; i < splitData.Length; i++) list.Add(splitData[i]);
            }
        }

        return list;
    }

    public List<int> GetIntListData(string key)
    {
        List<int> list = null;

        var listData = GetStringData(key);
        if (!string.IsNullOrWhiteSpace(listData))
        {
            var splitData = listData.Split(Util.splitStrs[1]);
            if (splitData != null && splitData.Length > 0)
            {
                list = new List<int>();
                // int.Parse throws if any stored element is not a number.
                for (var i = 0; i < splitData.Length; i++) list.Add(int.Parse(splitData[i]));
            }
        }

        return list;
    }

    public string GetStringData(string key, string defaultVal = null)
    {
        return WXBase.StorageGetStringSync(key, defaultVal);
    }

    public void SaveStringData(string key, string defaultVal = null)
    {
        WXBase.StorageSetStringSync(key, defaultVal);
    }

    /// <summary>
    /// Appends one element, adding the separator only when something is already stored.
    /// </summary>
    public void AddStringListData(string key, string val)
    {
        var listData = GetStringData(key);
        if (!string.IsNullOrWhiteSpace(listData)) listData = Util.StringBuilder(listData, Util.splitStrs[1]);

        listData = Util.StringBuilder(listData, val);
        SaveStringData(key, listData);
    }

    /// <summary>
    /// Joins elements with splitStrs[1] and no trailing separator. An empty list stores an empty
    /// string.
    /// </summary>
    public void SaveStringListData(string key, List<string> val)
    {
        var value = string.Empty;
        for (var i = 0; i < val.Count; i++)
        {
            value = Util.StringBuilder(value, val[i]);
            if (i != val.Count - 1) value = Util.StringBuilder(value, Util.splitStrs[1]);
        }

        SaveStringData(key, value);
    }

    #endregion

    #region WXCloud

    /// <summary>
    /// Snapshots every save key into string fields for the cloud. Ints missing from storage are
    /// sent as "0". It is registered on WX.OnHide, so the upload happens when the game goes to the
    /// background.
    /// </summary>
    private void UploadSaveData()
    {
        var userData = new GameUserData
        {
            BlessingCnt = GetIntData(keyBlessingCnt, 0).ToString(),
            Level = GetIntData(keyLevel, 0).ToString(),
            BlessingContents = GetStringData(keyBlessingContents, null),
            WishIconInd = GetIntData(keyWishIconInd, 0).ToString(),
            RandomTitles = GetStringData(keyRandomTitles, null),
            UnlcokCats = GetStringData(keyUnlcokCats, null),
            UsingCatId = GetIntData(keyUsingCatId, 0).ToString(),
            TrusureBagExp = GetIntData(keyTrusureBagExp, 0).ToString(),
            TrusureBagLevel = GetIntData(keyTrusureBagLevel, 0).ToString(),
            HadTitle = GetStringData(keyHadTitle, null),
            ClickReward = GetIntData(keyClickReward, 0).ToString(),
            RedBag = GetIntData(keyRedBag, 0).ToString(),
            RedBagWish = GetIntData(keyRedBagWish, 0).ToString(),
            RedBagWishNew = GetIntData(keyRedBagWishNew, 0).ToString(),
            ShareCDStartTime = GetIntData(keyShareCDStartTime, 0).ToString(),
            FirstWishDay = GetIntData(keyFirstWishDay, 0).ToString(),
            AudioOpen = GetIntData(keyAudioOpen, 0).ToString(),
            BGMOpen = GetIntData(keyBGMOpen, 0).ToString(),
            UserArea = GetIntData(keyUserArea, 0).ToString(),
        };

        CallSetUserData(userData);
    }

    private void CallSetUserData(GameUserData gameUserData)
    {
        // Fire-and-forget: the result callbacks do nothing, so a failed upload is not retried or
        // reported.
        WXBase.cloud
            .CallFunction(new CallFunctionParam
            {
                name = "setUserData",
                data = JsonUtility.ToJson(gameUserData),
                success = res => { },
                fail = res => { },
                complete = res => { }
            });
    }

    private void CallGetUserData()
    {
        var pram = new ContentBlock()
        {
            content = "haha"
        };
        WXBase.cloud
            .CallFunction(new CallFunctionParam
            {
                name = "getUserData",
                data = JsonUtility.ToJson(pram),
                success = res =>
                {
                    // The result is expected to be JSON. A "data" member means a saved record
                    // exists.
                    var reply = JsonMapper.ToObject(res.result);
                    if (reply.ContainsKey("data"))
                    {
                        var data = JsonMapper.ToObject<GameUserData>(new JsonReader(reply["data"].ToJson()));
                        // int.Parse throws on a missing or non-numeric field, which would abort
                        // the rest of the restore and the GameInit call after it. Only UserArea
                        // goes through TryParse, so that value is just skipped when unparsable.
                        SaveIntData(keyBlessingCnt, int.Parse(data.BlessingCnt));
                        SaveIntData(keyLevel, int.Parse(data.Level));
                        SaveStringData(keyBlessingContents, data.BlessingContents);
                        SaveIntData(keyWishIconInd, int.Parse(data.WishIconInd));
                        SaveStringData(keyRandomTitles, data.RandomTitles);
                        SaveStringData(keyUnlcokCats, data.UnlcokCats);
                        SaveIntData(keyUsingCatId, int.Parse(data.UsingCatId));
                        SaveIntData(keyTrusureBagExp, int.Parse(data.TrusureBagExp));
                        SaveIntData(keyTrusureBagLevel, int.Parse(data.TrusureBagLevel));
                        SaveStringData(keyHadTitle, data.HadTitle);
                        SaveIntData(keyClickReward, int.Parse(data.ClickReward));
                        SaveIntData(keyRedBag, int.Parse(data.RedBag));
                        SaveIntData(keyRedBagWish, int.Parse(data.RedBagWish));
                        SaveIntData(keyRedBagWishNew, int.Parse(data.RedBagWishNew));
                        SaveIntData(keyShareCDStartTime, int.Parse(data.ShareCDStartTime));
                        SaveIntData(keyFirstWishDay, int.Parse(data.FirstWishDay));
                        SaveIntData(keyAudioOpen, int.Parse(data.AudioOpen));
                        SaveIntData(keyBGMOpen, int.Parse(data.BGMOpen));
                        var userArea = 0;
                        if (int.TryParse(data.UserArea, out userArea))
                        {
                            SaveIntData(keyUserArea, userArea);
                        }
                    }
                    else
                    {
                        // With no cloud record, sound and music are stored as enabled before
                        // initialization reads them.
                        SaveIntData(keyAudioOpen, 1);
                        SaveIntData(keyBGMOpen, 1);
                    }

                    // Runs only after storage holds the restored values. SetUserCloudStorage then
                    // publishes the score computed from them.
                    GameInit();
                    InitBgmVolumeSet();

                    SetUserCloudStorage();
                },
                // Without the cloud reply the game starts from local storage.
                fail = res => { GameInit(); InitBgmVolumeSet(); },
                complete = res => { }
            });
    }

    private void SetUserCloudStorage()
    {
        // The published "score" is the stored wish count plus the number of saved blessing
        // contents. For example, 3 wishes and 2 contents publish "5".
        var blessingContentList = GetStringListData(keyBlessingContents);
        var wishValue = GetIntData(keyRedBagWish,0);
        if (blessingContentList != null && blessingContentList.Count > 0)
        {
            wishValue += blessingContentList.Count;
        }

        var kvDataList = new KVData[]
        {
            new KVData
            {
                key = "score",
                value = wishValue.ToString(),
            },
        };
        WX.SetUserCloudStorage(new SetUserCloudStorageOption()
        {
            KVDataList = kvDataList,
            success = res => { },
            fail = res => { },
            complete = res => { },
        });
    }

    public void CallSetAreaRank()
    {
        // Maps the stored area id to its province name. An area of 0 or less sends a fixed
        // fallback name.
        var provinceConfigList = ConfigLoader.GetConfigsList<ProvinceConfig>();
        var userArea = GetIntData(keyUserArea);
        var userProvince = string.Empty;
        if (userArea > 0)
        {
            userProvince = provinceConfigList.Find(x => x.id == userArea).Province;
        }
        else
        {
            userProvince = "未知";
        }
            
        var pram = new ContentBlock()
        {
            content = userProvince
        };
        WXBase.cloud.CallFunction(new CallFunctionParam
        {
            name = "setRankData",
            data = JsonUtility.ToJson(pram),
            success = res =>
            {
                Debug.Log("success");
                Debug.Log(res.result);
            },
            fail = res =>
            {
                Debug.Log("fail");
                Debug.Log(res.errMsg);
            },
            complete = res =>
            {
                Debug.Log("complete");
                Debug.Log(res.result);
            }
        });
    }

    public void CallGetAreaRank(Action<List<RankData>> callback)
    {
        // The callback gets null when the reply has no "data" member. On failure it is not invoked
        // at all.
        List<RankData> rankDatas = null;
        var pram = new ContentBlock()
        {
            content = "haha"
        };
        WXBase.cloud
            .CallFunction(new CallFunctionParam
            {
                name = "getRank",
                data = JsonUtility.ToJson(pram),
                success = res =>
                {
                    var reply = JsonMapper.ToObject(res.result);
                    if (reply.ContainsKey("data"))
                    {
                        var dataJson = reply["data"];
                        rankDatas = JsonMapper.ToObject<List<RankData>>(new JsonReader(dataJson.ToJson()));
                    }

                    callback?.Invoke(rankDatas);
                },
                fail = res => { },
                complete = res => { }
            });
    }

    /// <summary>
    /// Adds the delta to the stored wish count, which can be negative. Only a gain sets the
    /// new-wish flag and pushes both the area rank and the cloud score. The GamePanel red-dot
    /// refresh happens in every case.
    /// </summary>
    public void ChangeRedBagWish(int changeVal)
    {
        AddIntData(keyRedBagWish, changeVal);
        if (changeVal > 0)
        {
            SaveIntData(keyRedBagWishNew, 1);
            CallSetAreaRank();
            SetUserCloudStorage();
        }

        var gamePanel = UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel;
        gamePanel.UpdateWishRed();
    }

    /// <summary>
    /// 设置称号库随机
    /// </summary>
    private void SetRandomTitle()
    {
        // Reuses the existing dictionary object when there is one, so references already held to
        // randomTitles see the new pool.
        if (randomTitles == null) randomTitles = new Dictionary<string, string>();
        else randomTitles.Clear();

        ConfigLoader.GetConfigsList<TitleConfig>();
        // Config 3 holds the drop group id. Each dropped prop id is mapped to a title name that
        // starts as not obtained ("0").
        var dropGroupConfigs = Drop.RandomDropGroup((int)ConfigLoader.GetConfig<ConstConfig>(3).value);
        for (int i = 0; i < dropGroupConfigs.Count; i++)
        {
            var title = ConfigLoader.GetConfig<TitleConfig>(dropGroupConfigs[i].propID).Name;
            randomTitles.Add(title, 0.ToString());
        }

        SaveAllStringDicData(keyRandomTitles, randomTitles);
        var gamePanel = UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel;
        // Requires GamePanel to be open already. GameInit pushes it before this can run on start.
        gamePanel.isRandomTitleHide = true;
        gamePanel.UpdateUI();
    }

    #endregion

    /// <summary>
    /// Saves the current click progress, refreshes the requirement for the current level and
    /// rerolls the title pool.
    /// </summary>
    public void OnReset()
    {
        SaveIntData(keyBlessingCnt, CurClickCnt);
        InitData();
        SetRandomTitle();
    }

    #region 设置

    public void ChangeBgm(AudioClip clip)
    {
        bgmAudio.clip = clip;
        bgmAudio.Play();
    }

    public void UpdateAudio(bool audioOpen)
    {
        // Sound effects and music are either full volume or muted, with no level in between.
        soundManager.SetVolumeSfx(audioOpen?1:0);
    }

    public void UpdateBGM(bool bgmOpen)
    {
        bgmAudio.volume = bgmOpen?1:0;
    }

    #endregion

    /// <summary>
    /// 显示通用提示界面ShowTipsText
    /// </summary>
    /// <param name="content"></param>
    public void ShowTips(string content)
    {
        var tipsPanel = UIManager.Instance.PushPanel(UIPanelType.TipsPanel) as TipsPanel;
        tipsPanel.Init(content);
    }

    #region WX

    private void InitWXSDK()
    {
        // The setup below runs inside the SDK init callback, so cloud calls and the OnHide upload
        // are registered only after init completes.
        WXBase.InitSDK((code) =>
        {
            var systemInfo = WX.GetSystemInfoSync();
            Debug.Log($"{systemInfo.screenWidth}:{systemInfo.screenHeight}, {systemInfo.windowWidth}:{systemInfo.windowHeight}, {systemInfo.pixelRatio}");
            // Converts logical screen size to physical pixels. For example, 375×667 at ratio 2
            // gives 750×1334, so the button fills the bottom half: y 667, height 667.
            var screenWidth = (int)(systemInfo.screenWidth * systemInfo.pixelRatio);
            var screenHeight = (int)(systemInfo.screenHeight * systemInfo.pixelRatio);

            var buttonHeight = screenHeight / 2;
            Debug.Log($"canvasHeight - buttonHeight:{screenHeight - buttonHeight},canvasWith： {screenWidth},buttonHeight： {buttonHeight},canvasHeight:{screenHeight}");
            //X,Y方向的位置
            //按钮的宽度和高度
            //按钮上的文本显示语言
            //是否需要点击后用户信息展示窗口
            infoButton = WXBase.CreateUserInfoButton(0, screenHeight-buttonHeight, screenWidth, buttonHeight, "zh_CN", false);
            // On tap the nickname is stored and the avatar is downloaded asynchronously.
            // headSprite stays unset until the download succeeds. The button is destroyed after
            // the first tap.
            infoButton.OnTap(userInfoButonRet =>
            {
                userName = userInfoButonRet.userInfo.nickName;
                WebRequests.GetTexture(userInfoButonRet.userInfo.avatarUrl,error =>
                {
                    Debug.Log("Error:?"+error);
                },texture2D =>
                {
                    headSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 10);
                });
                if (infoButton != null) infoButton.Destroy();
            });
            //云开发
            WXBase.cloud.Init(new CallFunctionInitParam
            {
                env = "YOUR_CLOUD_ENV_ID",
                traceUser = false
            });
            WX.OnHide(res =>
            {
                UploadSaveData();
            });
        });


        //用户分享链接
        var shareConfig = GetRandomShareCfg();

        WXBase.OnShareAppMessage(new WXShareAppMessageParam
        {
            title = shareConfig.Content,
            imageUrl = shareConfig.ImageURL
        });
    }

    /// <summary>
    /// 加载广告
    /// </summary>
    /// <param name="adUnitId">广告id</param>
    /// <param name="adClosed">广告关闭的回调</param>
    /// <returns></returns>
    public bool LoadAd(string adUnitId, Action<bool> adClosed, out WXRewardedVideoAd ad)
    {
        // Returns true when no ad was created, in which case the out ad is null. The out parameter
        // shadows the ad field, so the field is not set here. The ad is only created and wired,
        // not loaded or shown.
        var noAd = false;
        if (IsWebGL())
        {
            ad = WXBase.CreateRewardedVideoAd(new WXCreateRewardedVideoAdParam
            {
                adUnitId = adUnitId
            });
            ad.OnError(r =>
            {
                Debug.Log("ad error:" + r.errMsg);
                // An ad error falls back to opening the share dialog.
                OnShareClick();
            });
            ad.OnClose(r =>
            {
                //用户点击了【关闭广告】按钮;小于 2.1.0 的基础库版本，用户点击【关闭广告】按钮后，isEnded 都会返回 true
                //广告播放完成,isEnded = true
                //下载类广告在用户安装完毕后，isEnded = true
                adClosed?.Invoke(r.isEnded);
            });
        }
        else
        {
            ad = null;

            noAd = true;
        }

        return noAd;
    }

    /// <summary>
    /// Reports a share with a reward value of 1 when shareValue is 0, and 0 otherwise.
    /// </summary>
    private void AdReportShareBehavior(WXRewardedVideoAd ad, int shareValue)
    {
        //shareValue = 广告播放未完成，shareValue = 1，表示分享成功，
        //rewardValue = 是否有奖励产生，如果等于 0 代表没有奖励
        /*
         * 返回内部错误	LOAD_INTERNAL_ERROR	拉取广告内容失败
            返回无效	LOAD_INVALID	拉取广告内容无效
            返回填充	LOAD_FILL	拉取广告内容填充
            返回广告频控	LOAD_TOO_FREQUENT	拉取广告内容被频控
            渲染内部错误	RENDER_INTERNAL_ERROR	广告渲染内部错误
            渲染广告无效	RENDER_INVALID	广告渲染失败
            返回位置信息无效	LOCATION_INVALID	返回位置信息无效
            返回素材视频广告失败	LOAD_AD_MATERIAL_VIDEO_ERROR	返回素材视频广告失败
         */
        ad.ReportShareBehavior(new RequestAdReportShareBehaviorParam
        {
            operation = (int)AdOperationState.LOAD_FILL,
            currentShow = 0,
            strategy = (int)AdShowStrategy.SHOW_MODAL,
            shareValue = shareValue,
            rewardValue = shareValue == 0 ? 1 : 0
        });
    }

    public void OnShareClick()
    {
        var shareConfig = GetRandomShareCfg();
        WX.ShareAppMessage(new ShareAppMessageOption
        {
            title = shareConfig.Content,
            imageUrl = shareConfig.ImageURL
        });
    }

    ShareConfig GetRandomShareCfg()
    {
        var shareConfigs = ConfigLoader.GetConfigsList<ShareConfig>();
        // Uniform pick over all share configs. An empty list makes the index invalid and throws.
        var id = UnityEngine.Random.Range(0, shareConfigs.Count);
        return shareConfigs[id];
    }

    /// <summary>
    /// 保存图片到相册
    /// </summary>
    /// <param name="filePath"></param>
    public void SaveImgToAlbum(string filePath)
    {
        // Outside WebGL nothing is saved.
        if (IsWebGL())
        {
            Debug.Log("保存到相册：" + filePath);
            WX.SaveImageToPhotosAlbum(new SaveImageToPhotosAlbumOption
            {
                filePath = filePath,
                success = res =>
                {
                    Debug.Log("保存到相册成功 " + res.errMsg);
                },
                fail = res =>
                {
                    Debug.Log("保存到相册成失败 " + res.errMsg);
                },
                complete = res =>
                {
                    Debug.Log("保存到相册完毕 " + res.errMsg);
                }
            });
        }
    }

    #endregion

    /// <summary>
    /// date转化为Unix时间戳
    /// </summary>
    /// <param name="date">DateTime时间格式</param>
    /// <returns>Unix时间戳格式</returns>
    public long ConvertToUnixOfTime(DateTime date)
    {
        //指定为1970年1月1日
        DateTime dt = new DateTime(1970, 1, 1);
        //转化为NowTime格式
        dt = TimeZone.CurrentTimeZone.ToLocalTime(dt);

        // Seconds between date and the Unix epoch shifted to local time, with the fraction
        // truncated. For example, in a UTC+8 zone, 1970-01-01 08:00:10 local gives 10.
        return (long)(date - dt).TotalSeconds;
    }

    /// <summary>
    /// 时间戳Timestamp转换成日期
    /// </summary>
    /// <param name="timeStamp"></param>
    /// <returns></returns>
    public DateTime StampToDateTime(string timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies seconds by 10^7 to get ticks. For example, "10" becomes
        // 100000000 ticks, which is 10 seconds. A non-numeric stamp throws in long.Parse.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow);
    }

    public IEnumerator CaptureByUI(RectTransform UIRect, string mFileName, Action<string> callback,
        TextureFormat format = TextureFormat.RGB24)
    {
        // Waits for the end of the frame so the frame is fully rendered before ReadPixels copies
        // it.
        yield return new WaitForEndOfFrame();
        Debug.Log("CaptureByUI TextureFormat" + format.ToString());
        var width = (int)(UIRect.rect.width);
        var height = (int)(UIRect.rect.height);
        var tex = new Texture2D(width, height, format, false);
        // The read origin is the transform position plus the rect's lower-left offset, in screen
        // pixels. For example, position x 400 with xMin -200 and width 400 reads x from 200 to
        // 600.
        var x = UIRect.transform.position.x + UIRect.rect.xMin;
        var y = UIRect.transform.position.y + UIRect.rect.yMin;
        tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
        tex.Apply();
        var bytes = tex.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture is destroyed right away to free it.
        Destroy(tex);
        if (IsWebGL())
        {
            var fsm = WXBase.GetFileSystemManager();
            // On WebGL the passed file name is replaced by a fixed file in the user data path. The
            // callback runs only after the write succeeds.
            mFileName = WXBase.env.USER_DATA_PATH + "/wish.png";
            Debug.Log("CaptureByUI path：" + mFileName);
            fsm.WriteFile(new WriteFileParam
            {
                filePath = mFileName,
                data = bytes,
                encoding = "binary",
                success = res => { Debug.Log("WriteFile成功：" + res); callback?.Invoke(mFileName);},
                fail = res => { Debug.Log("WriteFile失败：" + res); }
            });
        }
        else
        {
            // On other platforms the bytes go to the given path and the callback runs right after
            // the synchronous write.
            File.WriteAllBytes(mFileName, bytes);
            Debug.Log("CaptureByUI path：" + mFileName);
            callback?.Invoke(mFileName);
        }
    }
    
    /// <summary>
    /// Same capture as CaptureByUI but fixed to RGB24 and always written with File.WriteAllBytes.
    /// Only the WebGL branch invokes the callback.
    /// </summary>
    public IEnumerator CaptureByUITest(RectTransform UIRect, string mFileName, Action<string> callback)
    {
        yield return new WaitForEndOfFrame();
        var width = (int)(UIRect.rect.width);
        var height = (int)(UIRect.rect.height);
        var tex = new Texture2D(width, height,TextureFormat.RGB24, false);
        var x = UIRect.transform.position.x + UIRect.rect.xMin;
        var y = UIRect.transform.position.y + UIRect.rect.yMin;
        tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
        tex.Apply();
        var bytes = tex.EncodeToPNG();
        Destroy(tex);
        if (IsWebGL())
        {
            mFileName = WXBase.env.USER_DATA_PATH + "/wish.png";
            File.WriteAllBytes(mFileName, bytes);
            callback?.Invoke(mFileName);
        }
        else
        {
            File.WriteAllBytes(mFileName, bytes);
        }
    }
}
