/*
 * Main game screen. Start loads level configs and wires buttons that push the other panels. It
 * resets the floating "+N" popups, draws experience, blessing and titles, and applies the chosen
 * cat. It then starts the ad effect with its countdowns and pushes the ReadyPanel, whose close
 * shows the title slots. Each Go click adds blessing, multiplied by the ad ratio, through
 * GameManager and pops a "+N". Clicking a red bag grants a title. Its name panel then calls
 * AfterGetTitle. Once every title is finished, Go is disabled until gameMgr.wishCallback resets
 * the round.
 */
using Assets.Scripts.Common;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GamePanel : BasePanel
{
    [SerializeField] private Text LvTitle;
    [SerializeField] private Text LvCnt;
    [SerializeField] private Image LvFill;

    [SerializeField] private Text blessingCnt;

    [SerializeField] private MMCountdown countDown;

    [SerializeField] private MMCountdown blessAdCountDown;
    [SerializeField] private MMCountdown redBagAdCountDown;
    [SerializeField] private MMCountdown blessCancelCountdown;
    [SerializeField] private MMCountdown catCancelCountdown;
    [SerializeField] private MMCountdown redbagCancelCountdown;

    [SerializeField] private Transform addParent;

    [SerializeField] private Button goBtn;
    [SerializeField] private Button wishBtn;
    [SerializeField] private Button wishTwin;
    [SerializeField] private Button wishTwinBlock;
    [SerializeField] private Button wishListBtn;
    [SerializeField] private Button blessingBtn;
    [SerializeField] private Button blessingBagBtn;
    [SerializeField] private Button rankBtn;
    [SerializeField] private Button friendsRankBtn;
    [SerializeField] private Transform hotPotBtn;
    [SerializeField] private Button copyJoyBtn;
    [SerializeField] private Button trusureBagBtn;
    [SerializeField] private Button resetBtn;
    [SerializeField] private Button settingBtn;
    [SerializeField] private Button infoBtn;

    /// <summary>
    /// Title slots, filled in order from gameMgr.randomTitles, so there must be at least as many
    /// slots as entries.
    /// </summary>
    [SerializeField] private List<Transform> titles;
    [SerializeField] private RoleSpineMgr spineMgr;
    [SerializeField] private Transform cat;

    [SerializeField] private Image leftCouplet;
    [SerializeField] private Image rightCouplet;
    [SerializeField] private Image titleImg;
    [SerializeField] private Image bg;

    [SerializeField] private Transform clickSounds;
    [SerializeField] private AudioClip finishTitleAudio;
    [SerializeField] private AudioClip getRedBagAudio;
    [SerializeField] private AudioClip allTitleGotAudio;

    [SerializeField] private Transform redBag;

    [SerializeField] private Transform catEffect;

    private List<LevelConfig> levelConfigs = new List<LevelConfig>();



    private readonly string addStr = "+";

    private int clickQuereId;
    private int tmpClickId;
    /// <summary>
    /// Cleared only by the first Go click. While it is true, UpdateUI re-hides the slots, though
    /// the ReadyPanel callback can show them without clearing it.
    /// </summary>
    public bool isRandomTitleHide = true;

    private GameManager gameMgr;
    protected override void Awake()
    {
        base.Awake();
        gameMgr = GameManager.instance;
    }

    void Start()
    {
        levelConfigs = ConfigLoader.GetConfigsList<LevelConfig>();

        hotPotBtn.SetActive(false);

        UpdateRedBag();
        PlayTween();
        goBtn.onClick.AddListener(OnClickGo);
        redBag.GetComponent<Button>().onClick.AddListener(OnClickRedBag);
        wishBtn.onClick.AddListener(()=> {
            UIManager.Instance.PushPanel(UIPanelType.WishPanel);
        });
        wishTwin.onClick.AddListener(()=> {
            UIManager.Instance.PushPanel(UIPanelType.WishPanel);
        });
        rankBtn.onClick.AddListener(()=> {
            UIManager.Instance.PushPanel(UIPanelType.RankPanel);
        });
        friendsRankBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.FriendsRankPanel);
        });
        wishListBtn.onClick.AddListener(()=> {
            UIManager.Instance.PushPanel(UIPanelType.WishListPanel);
        });

        copyJoyBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.CopyJoyPanel);
        });

        blessingBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.BlessingPanel);
        });

        trusureBagBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.TreasureBagPanel);
        });

        resetBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.ResetPanel);
        });

        blessingBagBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.BlessingBagPanel);
        });

        infoBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.InfoPanel);
        });

        settingBtn.onClick.AddListener(() => {
            UIManager.Instance.PushPanel(UIPanelType.SettingPanel);
        });

        // Every "+N" popup starts hidden so OnClickGo can treat inactive children as free.
        foreach (Transform add in addParent)
        {
            add.SetActive(false);
        }

        UpdateExp();
        UpdateBlessingTxt();
        UpdateRandomTitle();
        ShowRandomTitles(false);

        UpdateCat(gameMgr.GetIntData(gameMgr.keyUsingCatId, 0));

        // The countdowns and cat effect belong to this panel but are driven by the shared ad
        // effect object.
        gameMgr.adEffect.Init(blessAdCountDown, redBagAdCountDown, blessCancelCountdown, catCancelCountdown, redbagCancelCountdown,catEffect);

        cat.GetComponent<Button>().onClick.AddListener(gameMgr.adEffect.OnClickCat);

        //进入游戏以后 弹出准备界面
        (UIManager.Instance.PushPanel(UIPanelType.ReadyPanel) as ReadyPanel).closeCallback = ()=> {
            ShowRandomTitles(true);
        };

        //开始检查，更新祝福红点
        UpdateWishRed();


        catEffect.SetActive(false);
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public void PlayTween()
    {
        if (gameMgr.CurRedBagCnt > 0)
        {
            PlayRedBagTween();
        }
    }

    public void OnClickGo()
    {
        //处理广告祝福加成
        int ratio = gameMgr.adEffect.blessAdRatio;
        // Example: a click reward of 2 with ratio 3 adds 6. The returned flag signals a level-up.
        var isLevelUp = gameMgr.AddBlessingCnt(gameMgr.CurClickReward * ratio);
        UpdateBlessingTxt();
        UpdateExp();

        // Uses the first inactive popup as a pool slot. If all are still active, no popup appears
        // for this click.
        foreach (Transform add in addParent)
        {
            if (!add.gameObject.activeSelf)
            {
                var txt = add.GetComponent<Text>();
                txt.text = addStr + (gameMgr.CurClickReward * ratio).ToString();
                if (ratio > 1)
                {
                    // A larger font marks a boosted click, for example "+6" at 120 instead of 72.
                    txt.fontSize = 120;
                }
                else
                {
                    txt.fontSize = 72;
                }
                add.SetActive(true);
                var psFeedback = add.GetComponent<MMFeedbacks>();
                psFeedback.Initialization();
                psFeedback.enabled = true;
                psFeedback.PlayFeedbacks();
                break;
            }
        }

        // The first Go click reveals the title slots and plays the title sound once.
        if (isRandomTitleHide)
        {
            ShowRandomTitles(true);
            gameMgr.PlaySound(finishTitleAudio);
            isRandomTitleHide = false;
        }

        UpdateRedBag();

        // A level-up is shown by shrinking the red bag and playing its sound.
        if (isLevelUp)
        {
            PlayRedBagTween();
            gameMgr.PlaySound(getRedBagAudio);
        }

        gameMgr.adEffect.OnClickBless();
    }

    public void PlayRedBagTween()
    {
        // Only sets a fixed scale of 0.7; any animation back is left to other components.
        redBag.localScale = Vector3.one * .7f;
    }

    private void UpdateExp()
    {
        // Example: 30 of 120 gives 0.25. When the need is 0, the float division gives Infinity or
        // NaN, so the next step forces a full bar.
        LvFill.fillAmount = (float)gameMgr.CurClickCnt / gameMgr.CurNeedExp;
        if (gameMgr.CurNeedExp == 0)
        {
            LvFill.fillAmount = 1;
        }

        LvCnt.text = gameMgr.CurLevel.ToString();
    }

    private void UpdateBlessingTxt()
    {
        // Shows current and needed count, for example "30/120".
        blessingCnt.text = Util.StringBuilder(gameMgr.CurClickCnt, "/", gameMgr.CurNeedExp);
    }


    /// <summary>
    /// Called by other panels, such as CopyJoyPanel after its bonus, to redraw titles, experience,
    /// text and the red bag.
    /// </summary>
    public void UpdateUI()
    {
        UpdateRandomTitle();
        if (isRandomTitleHide)
        {
            ShowRandomTitles(false);
        }
        UpdateExp();
        UpdateBlessingTxt();
        UpdateRedBag();
    }

    /// <summary>
    /// Shows or hides every title slot.
    /// </summary>
    private void ShowRandomTitles(bool flag)
    {
        foreach (var item in titles)
        {
            item.SetActive(flag);
        }
    }

    public void UpdateRandomTitle()
    {
        bool isFinishAll = true;
        int tmpId = 0;
        // Each entry's key is the title name, and a value of "1" marks it finished. An empty
        // collection leaves isFinishAll true.
        foreach (var item in gameMgr.randomTitles)
        {
            titles[tmpId].Find("Name").GetComponent<Text>().text = item.Key;

            bool isFinish = item.Value.Equals(1.ToString());
            titles[tmpId].Find("Light").SetActive(true);
            titles[tmpId].Find("tx_YXYY").SetActive(isFinish);

            titles[tmpId].SetActive(true);
            if (!isFinish)
            {
                isFinishAll = false;
            }
            tmpId++;
        }

        // When every title is finished, Go stops responding, the wish twin and its blocker cover
        // the screen, and one red bag wish is added.
        if (isFinishAll)
        {
            goBtn.enabled = false;
            wishTwin.SetActive(true);
            wishTwinBlock.SetActive(true);
            gameMgr.ChangeRedBagWish(1);
            gameMgr.PlaySound(allTitleGotAudio);

            // The callback clears itself before OnReset, so a reset round starts without a pending
            // wish handler.
            gameMgr.wishCallback = () =>
            {
                wishTwin.SetActive(false);
                wishTwinBlock.SetActive(false);
                goBtn.enabled = true;
                gameMgr.wishCallback = null;
                gameMgr.OnReset();
            };
        }


    }
    
    //更新新加入祝福
    public void UpdateWishRed()
    {
        int count = gameMgr.GetIntData(gameMgr.keyRedBagWishNew, 0);
        // The "New" marker shows while the stored count of new wishes is above 0.
        wishBtn.transform.Find("New").SetActive(count > 0);
    }

    public void AfterGetTitle()
    {
        var configs = ConfigLoader.GetConfigsList<TitleConfig>();
        // The id of the title just granted is taken from GameManager.
        int id = gameMgr.getTitleId;

        for (int i = 0; i < titles.Count; i++)
        {
            var res = titles[i].Find("Name").GetComponent<Text>().text;

            // Lights the first slot whose name matches the granted title's config name.
            // UpdateRandomTitle then redraws all slots from GameManager data.
            if (configs.Find(x => id == x.id).Name.Equals(res))
            {
                titles[i].Find("Light").SetActive(true);
                titles[i].Find("tx_YXYY").SetActive(true);
                break;
            }
        }
        UpdateRandomTitle();
    }

    //更新Object
    public void UpdateCat(int catId)
    {
        // The cat id must exist in CatInfoes, because the lookup result is used without a check.
        var catInfo = gameMgr.gameData.CatInfoes.Find(x => x.id == catId);
        titleImg.sprite = catInfo.title;
        leftCouplet.sprite = catInfo.left;
        rightCouplet.sprite = catInfo.right;
        bg.sprite = catInfo.bg;

        var obj = cat.GetChild(0).gameObject;
        // The spine is replaced only when the prefab differs. The new one is renamed to the prefab
        // name because Instantiate appends "(Clone)", which would make the next comparison fail.
        if (!obj.name.Equals(catInfo.spine.name))
        {
            Destroy(obj);
            var newCat = Instantiate(catInfo.spine, cat, false);
            newCat.name = catInfo.spine.name;

            spineMgr.StartSpine();
        }
    }

    public void AutoClick()
    {
        int maxTime = (int)ConfigLoader.GetConfig<ConstConfig>(1).value;
        int cDRewards = (int)ConfigLoader.GetConfig<ConstConfig>(4).value;

        countDown.CountdownFrom = maxTime;
        // Example: a reward count of 4 from config 4 sets the first floor to 0.25.
        countDown.Floors[0].FloorValue = 1f / cDRewards;
        hotPotBtn.SetActive(true);
        countDown.ResetCountdown();
    }

    private void OnClickRedBag()
    {
        gameMgr.GetTitle();

        // Sets the name panel's close callback so that closing it runs the ad effect's red bag
        // handler.
        UIManager.Instance.GetPanel(UIPanelType.GetBlessNamePanel).closeCallback = gameMgr.adEffect.OnClickRedBag;


        // The stored count and the in-memory count are decremented together so they stay in step.
        gameMgr.AddIntData(gameMgr.keyRedBag, -1);
        gameMgr.CurRedBagCnt--;
        UpdateRedBag();

    }

    private void UpdateRedBag()
    {
        int cnt = gameMgr.CurRedBagCnt;
        // The bag is hidden at 0 and otherwise labelled, for example "x3".
        redBag.SetActive(cnt > 0);
        redBag.Find("Text").GetComponent<Text>().text = "x" + cnt.ToString();
    }
}
