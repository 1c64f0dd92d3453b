/*
 * Runs three tap-triggered ad offers, bless, cat and red bag, each driven by the AdConfig row of
 * its Type. Each tap handler rolls a number from 0 to 100 against a chance that grows by Ratio on
 * misses. A roll is blocked by a fixed AdCD lockout, by a random AdCD2 lockout, or by an Exist
 * flag while a dismissal bar offers the ad again. Rewards start MMCountdown bars wired up in Init,
 * and the shared activeAdCnt keeps catEffect visible while any bar is shown. Init reads the
 * configs Awake loads, so it works only after Awake.
 */
using AlexanderBiggs;
using MoreMountains.Tools;
using System;
using UnityEngine;

public class AdEffect : MonoBehaviour
{
    #region 祝福广告

    /// <summary>
    /// AdConfig row with Type 1; its Ratio, Value, EffectTime, AdExistTime, AdCD and AdCD2 drive
    /// the bless steps below.
    /// </summary>
    AdConfig clickBlessCfg;

    /// <summary>
    /// 点击获得祝福概率
    /// </summary>
    float clickBlessRatio;

    /// <summary>
    /// 祝福广告冷却
    /// </summary>
    public bool isBlessAdCD;
    /// <summary>
    /// Set while the random AdCD2 lockout runs; unlike isBlessAdCD, taps during it leave the chance
    /// unchanged.
    /// </summary>
    public bool isBlessAdCD2;
    /// <summary>
    /// Kept so that a restart of the lockout can cancel the pending timer.
    /// </summary>
    Timer blessCD2Timer;

    /// <summary>
    /// 祝福广告存在
    /// </summary>
    public bool isBlessExist;

    /// <summary>
    /// 祝福广告展示中
    /// </summary>
    public bool isBlessAdPlaying;

    /// <summary>
    /// 祝福广告效果倒计时
    /// </summary>
    MMCountdown blessCountdown;

    #endregion

    #region 猫

    /// <summary>
    /// Type 3 row; its Value holds the two bounds of the blessing count drawn for each cat ad.
    /// </summary>
    AdConfig clickCatCfg;

    /// <summary>
    /// 点击打开猫广告概率
    /// </summary>
    float clickCatRatio;

    /// <summary>
    /// 广告猫猫喵获取时间Cd
    /// </summary>
    public bool isCatAdCD;
    public bool isCatAdCD2;
    Timer catCD2Timer;

    /// <summary>
    /// 广告猫猫存在
    /// </summary>
    public bool isCatAdExist;

    /// <summary>
    /// 猫猫广告展示中
    /// </summary>
    public bool isCatAdPlaying;

    #endregion

    #region 红包雨


    /// <summary>
    /// 点击获得红包概率
    /// </summary>
    float clickRedBagRatio;

    public AdConfig clickRedBagCfg { get; private set; }

    /// <summary>
    /// 红包雨广告冷却
    /// </summary>
    public bool isRedBagAdCD;
    public bool isRedBagAdCD2;
    Timer redBagCD2Timer;

    /// <summary>
    /// 红包雨广告存在
    /// </summary>
    public bool isRedBagExist;

    /// <summary>
    /// 红包雨广告效果倒计时
    /// </summary>
    MMCountdown redBagCountdown;
    #endregion


    #region 红包取消倒计时 

    /// <summary>
    /// Dismissal bars: each runs for its AdExistTime while an offer waits, and tapping its parent
    /// button reopens that ad.
    /// </summary>
    MMCountdown blessCancelCountdown;
    MMCountdown catCancelCountdown;
    MMCountdown redbagCancelCountdown;

    #endregion

    Transform catEffect;
    /// <summary>
    /// Counts the countdown bars that are shown. catEffect stays visible until this drops to zero
    /// or below.
    /// </summary>
    int activeAdCnt;


    /// <summary>
    /// Entries of Type 1, 3 and 2 must all exist, because each Find result is dereferenced on the
    /// next line. Each kind starts under a random AdCD2 lockout, so rolls are blocked for a while
    /// after load when AdCD2 parses.
    /// </summary>
    private void Awake()
    {
        var configs = ConfigLoader.GetConfigsList<AdConfig>();
        clickBlessCfg = configs.Find(x => x.Type == 1);
        clickBlessRatio = clickBlessCfg.Ratio;
        StartBlessAdCD2();
        clickCatCfg = configs.Find(x => x.Type == 3);
        clickCatRatio = clickCatCfg.Ratio;
        StartCatAdCD2();
        clickRedBagCfg = configs.Find(x => x.Type == 2);
        clickRedBagRatio = clickRedBagCfg.Ratio;
        StartRedBagAdCD2();
    }

    /// <summary>
    /// 设置倒计时
    /// </summary>
    /// <param name="blessCountdown"></param>
    /// <param name="redBagCountdown"></param>
    public void Init(MMCountdown blessCountdown, MMCountdown redBagCountdown, MMCountdown blessCancelCountdown, MMCountdown catCancelCountdown, MMCountdown redbagCancelCountdown, Transform catEffect)
    {
        // Each Init step copies EffectTime or AdExistTime into its countdown and hides its bar, so
        // activeAdCnt starts from a state where no bar is shown.
        InitBlessAdEffect(blessCountdown);
        InitRedBagAdEffect(redBagCountdown);
        InitBlessCancelCountDown(blessCancelCountdown);
        InitCatCancelCountDown(catCancelCountdown);
        InitRedBagCancelCountDown(redbagCancelCountdown);
        this.catEffect = catEffect;
    }


    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Restores the base chances, rerolls the AdCD2 lockouts and clears the AdCD flags; Exist
        // flags, countdown bars and activeAdCnt are left as they are.
        clickBlessRatio = clickBlessCfg.Ratio;
        StartBlessAdCD2();
        clickCatRatio = clickCatCfg.Ratio;
        StartCatAdCD2();
        clickRedBagRatio = clickRedBagCfg.Ratio;
        StartRedBagAdCD2();
        isBlessAdCD = false;
        isCatAdCD = false;
        isRedBagAdCD = false;
    }

    #region 祝福广告

    public void OnClickBless()
    {
        // With Ratio 5, a tap blocked by isBlessAdCD or isBlessExist while no ad plays raises the
        // chance 5, 10, 15…, so it builds up during the lockout; during AdCD2 it stays put.
        if (isBlessAdCD || isBlessExist || isBlessAdCD2)//广告冷却中
        {
            if (!isBlessAdPlaying && !isBlessAdCD2)//广告冷却中当前广告没有播放，提高概率
                clickBlessRatio += clickBlessCfg.Ratio;
            return;
        }
        float random = UnityEngine.Random.Range(0f, 100f);
        // With a chance of 5, a roll below 5 opens the ad; a miss raises the chance to 10 for the
        // next tap.
        if (random < clickBlessRatio)//有概率弹出广告
            OpenBlessAd();
        else
            clickBlessRatio += clickBlessCfg.Ratio;

        // DebugManager.Log has an empty body, so this writes nothing.
        DebugManager.Log($"点击祝福 random:{random}  概率：{clickBlessRatio}");
    }

    /// <summary>
    /// Also bound to the dismissal bar's button, so isBlessExist is cleared first to let a reopen
    /// from the bar start over.
    /// </summary>
    void OpenBlessAd()
    {
        isBlessExist = false;
        var panel = UIManager.Instance.PushPanel(UIPanelType.BlessAdPanel) as BlessAdPanel;
        panel.Init(clickBlessCfg.Value, clickBlessCfg.EffectTime.ToString(), () =>
        {
            // First callback: a tap during play rolls against 0 and cannot hit; its miss raises
            // the chance to Ratio, which the finish callback overwrites anyway.
            isBlessAdPlaying = true;
            clickBlessRatio = 0;
        }
        , () =>
        {
            isBlessAdPlaying = false;
            clickBlessRatio = clickBlessCfg.Ratio;
            StartBlessAdCD2();
            // Value must parse as an integer; it stays the multiplier until the effect bar
            // completes and sets it back to 1.
            blessAdRatio = int.Parse(clickBlessCfg.Value);
            // Starting the effect bar before stopping the dismissal bar keeps activeAdCnt from
            // touching zero in between, so catEffect is not switched off and on again.
            StartCountdown(blessCountdown);
            StopCountdown(blessCancelCountdown);

            isBlessAdCD = true;
            Timer.Register(clickBlessCfg.AdCD, () =>
            {
                isBlessAdCD = false;
            });
        }, () =>
        {
            // Third callback: the dismissal bar runs for AdExistTime, and isBlessExist blocks
            // rolls until the bar runs out or its button reopens the ad.
            StartCountdown(blessCancelCountdown);
            isBlessExist = true;
        });

    }

    /// <summary>
    /// Multiplier that is 1 unless a bless effect runs; set from Value on finish and reset when the
    /// effect bar completes.
    /// </summary>
    public int blessAdRatio { get; private set; } = 1;

    void InitBlessAdEffect(MMCountdown countdown)
    {
        // On completion the chance is restored and AdCD2 rerolled a second time, so the next
        // lockout counts from the end of the effect.
        countdown.CountdownFrom = clickBlessCfg.EffectTime;
        countdown.CountdownCompleteEvent.AddListener(() =>
        {
            clickBlessRatio = clickBlessCfg.Ratio;
            StartBlessAdCD2();
            blessAdRatio = 1;
            countdown.transform.parent.SetActive(false);
            HideCatEffect();
        });
        blessCountdown = countdown;
        // Starting hidden makes the first StartCountdown count this bar in activeAdCnt.
        blessCountdown.transform.parent.SetActive(false);
    }

    void InitBlessCancelCountDown(MMCountdown countdown)
    {
        blessCancelCountdown = countdown;
        countdown.CountdownFrom = clickBlessCfg.AdExistTime;
        var cancel = countdown.transform.parent;
        // The finish callback of a reopened ad stops this bar, taking its count off catEffect.
        cancel.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OpenBlessAd);

        // Running out clears isBlessExist, which lets taps roll again, and takes the bar's count
        // off catEffect.
        countdown.CountdownCompleteEvent.AddListener(() =>
        {
            cancel.SetActive(false);
            isBlessExist = false;
            HideCatEffect();
        });
        cancel.SetActive(false);
    }


    void StartBlessAdCD2()
    {
        var cd2s = Util.ParseStringToIntList(clickBlessCfg.AdCD2);
        if (cd2s.Count >= 2)
        {
            // Range(int, int) excludes its max: an AdCD2 parsed as [10, 20] gives a lockout of 10
            // to 19.
            var cd = UnityEngine.Random.Range(cd2s[0], cd2s[1]);//每次生成不一样的冷却时间
            isBlessAdCD2 = true;
            // A lockout still pending is cancelled, so its timer cannot end this one early.
            blessCD2Timer?.Cancel();
            blessCD2Timer = Timer.Register(cd, () =>
            {
                isBlessAdCD2 = false;
            });
        }
        else
        {
            // On a bad AdCD2 the flag and any running timer are left as they are.
            DebugManager.Log("请检查 AdConfig 的 AdCD2 字段配置，无法根据 , 分割出两个随机值");
        }


    }

    #endregion

    #region 倒计时
    /// <summary>
    /// 开始进度条倒计时
    /// </summary>
    /// <param name="countdown"></param>
    void StartCountdown(MMCountdown countdown)
    {
        // Each bar that starts showing adds one to activeAdCnt, the dismissal bars too; a restart of
        // a bar already shown adds nothing.
        var shown = countdown.transform.parent.gameObject.activeSelf;
        countdown.transform.parent.SetActive(true);
        countdown.ResetCountdown();
        if (!shown) activeAdCnt++;//倒计时开始的时候显示猫猫喵，倒计时结束的时候关闭
        // catEffect is switched on at each start, restarts included.
        catEffect.SetActive(true);
    }

    /// <summary>
    /// 停止进度条倒计时
    /// </summary>
    void StopCountdown(MMCountdown countdown)
    {
        // A bar that was shown takes its count off catEffect.
        var shown = countdown.transform.parent.gameObject.activeSelf;
        countdown.StopCountdown();
        countdown.transform.parent.SetActive(false);
        if (shown) HideCatEffect();
    }

    /// <summary>
    /// 如果有多个广告正在显示中，等到最后一个广告消失的时候才消失
    /// </summary>
    void HideCatEffect()
    {
        // Example: with the bless effect bar and the cat dismissal bar shown the count is 2; the
        // first to end leaves 1 and catEffect stays, and the second hides it.
        activeAdCnt--;
        // Using <= 0 still hides catEffect if the count drops below zero.
        if (activeAdCnt <= 0)
            catEffect.SetActive(false);
    }
    #endregion


    #region 猫猫广告
    public void OnClickCat()
    {
        if (isCatAdCD || isCatAdExist || isCatAdCD2)
        {
            if (!isCatAdPlaying && !isCatAdCD2)//广告冷却中当前广告没有播放，提高概率
                clickCatRatio += clickCatCfg.Ratio;
            return;
        }

        float random = UnityEngine.Random.Range(0f, 100f);
        // Unlike bless, a hit resets the chance and rerolls AdCD2 right at the tap; the play
        // callback then sets the chance to 0.
        if (random < clickCatRatio)
        {
            OpenCatAd();
            clickCatRatio = clickCatCfg.Ratio;
            StartCatAdCD2();
        }
        else
            clickCatRatio += clickCatCfg.Ratio;
        DebugManager.Log($"点击猫身  random:{random}   概率：{clickCatRatio}");
    }

    void OpenCatAd()
    {
        isCatAdExist = false;
        var panel = UIManager.Instance.PushPanel(UIPanelType.CatAdPanel) as CatAdPanel;
        var cnts = Util.ParseStringToIntList(clickCatCfg.Value);
        // The +1 makes the upper bound reachable, since Range(int, int) excludes its max: bounds
        // [3, 5] give 3, 4 or 5. Value must yield at least two numbers.
        int point = UnityEngine.Random.Range(cnts[0], cnts[1] + 1);//每次生成不一样的次数
        // point is captured by the finish callback, so the blessings added match the count passed
        // to the panel; a reopen from the bar draws a new count.
        panel.Init(point.ToString(), () =>
        {
            isCatAdPlaying = true;
            clickCatRatio = 0;
        }
        , () =>
        {
            isCatAdPlaying = false;
            clickCatRatio = clickCatCfg.Ratio;

            StartCatAdCD2();
            // Cat ads start no effect bar, so only the dismissal bar's count comes off here.
            StopCountdown(catCancelCountdown);



            GameManager.instance.AddBlessingCnt(point);
            (UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateUI();

            isCatAdCD = true;
            AlexanderBiggs.Timer.Register(clickCatCfg.AdCD, () =>
            {
                isCatAdCD = false;
            });
        }, () =>
        {
            StartCountdown(catCancelCountdown);
            isCatAdExist = true;
        });

    }

    void InitCatCancelCountDown(MMCountdown countdown)
    {
        catCancelCountdown = countdown;
        countdown.CountdownFrom = clickCatCfg.AdExistTime;
        var cancel = countdown.transform.parent;
        // Tapping the bar reopens the ad through OpenCatAd.
        cancel.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OpenCatAd);

        countdown.CountdownCompleteEvent.AddListener(() =>
        {
            cancel.SetActive(false);
            isCatAdExist = false;
            HideCatEffect();
        });
        cancel.SetActive(false);
    }

    /// <summary>
    /// 猫猫喵时间
    /// </summary>
    void StartCatAdCD2()
    {
        var cd2s = Util.ParseStringToIntList(clickCatCfg.AdCD2);
        if (cd2s.Count >= 2)
        {
            var cd = UnityEngine.Random.Range(cd2s[0], cd2s[1]);//每次生成不一样的冷却时间
            isCatAdCD2 = true;
            catCD2Timer?.Cancel();
            catCD2Timer = Timer.Register(cd, () =>
            {
                isCatAdCD2 = false;
            });
        }
        else
        {
            DebugManager.Log("请检查 AdConfig 的 AdCD2 字段配置，无法根据 , 分割出两个随机值");
        }
    }

    #endregion

    #region 红包雨
    public void OnClickRedBag()
    {
        bool clickShare = false;
        if (!clickShare)
            if (isRedBagAdCD || isRedBagExist || isRedBagAdCD2)//红包雨冷卻中不播放也不增加概率
                return;

        // A miss raises the red bag chance by Ratio, as the bless and cat rolls do.
        float random = UnityEngine.Random.Range(0f, 100f);
        // Red bag has no panel callbacks: opening is the reward, so the chance resets and AdCD2
        // rerolls at the tap.
        if (random < clickRedBagRatio || clickShare)
        {
            OpenRedBagAd();
            clickRedBagRatio = clickRedBagCfg.Ratio;
            StartRedBagAdCD2();
        }
        else
            clickRedBagRatio += clickRedBagCfg.Ratio;
        DebugManager.Log($"点击红包概率 random:{random}   ：{clickRedBagRatio}");
    }

    void OpenRedBagAd()
    {
        isRedBagExist = false;
        // Same start-before-stop order as the bless finish, keeping catEffect on.
        StartCountdown(redBagCountdown);
        StopCountdown(redbagCancelCountdown);

        isRedBagAdCD = true;
        // Here AdCD starts when the rain opens, not when its effect ends.
        AlexanderBiggs.Timer.Register(clickRedBagCfg.AdCD, () =>
        {
            isRedBagAdCD = false;
        });
        UIManager.Instance.PushPanel(UIPanelType.RedBagRainPanel);
    }

    void InitRedBagAdEffect(MMCountdown countdown)
    {
        countdown.CountdownFrom = clickRedBagCfg.EffectTime;
        // Completion restores the chance and rerolls AdCD2 after the effect ends.
        countdown.CountdownCompleteEvent.AddListener(() =>
        {
            clickRedBagRatio = clickRedBagCfg.Ratio;
            StartRedBagAdCD2();
            countdown.transform.parent.SetActive(false);
            HideCatEffect();
        });
        redBagCountdown = countdown;
        redBagCountdown.transform.parent.SetActive(false);
    }

    void InitRedBagCancelCountDown(MMCountdown countdown)
    {
        redbagCancelCountdown = countdown;
        countdown.CountdownFrom = clickRedBagCfg.AdExistTime;
        var cancel = countdown.transform.parent;
        cancel.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OpenRedBagAd);

        countdown.CountdownCompleteEvent.AddListener(() =>
        {
            cancel.SetActive(false);
            isRedBagExist = false;
        });
        cancel.SetActive(false);
    }


    void StartRedBagAdCD2()
    {
        var cd2s = Util.ParseStringToIntList(clickRedBagCfg.AdCD2);
        if (cd2s.Count >= 2)
        {
            var cd = UnityEngine.Random.Range(cd2s[0], cd2s[1]);//每次生成不一样的冷却时间
            isRedBagAdCD2 = true;
            redBagCD2Timer?.Cancel();
            redBagCD2Timer = Timer.Register(cd, () =>
            {
                isRedBagAdCD2 = false;
            });
        }
        else
        {
            DebugManager.Log("请检查 AdConfig 的 AdCD2 字段配置，无法根据 , 分割出两个随机值");
        }
    }

    #endregion
}
