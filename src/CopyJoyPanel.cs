/*
 * Runs the share panel that grants a blessing bonus at most once per hour. Start reads the bonus
 * from config entry 5, fills the text and wish count, and wires the buttons. OnEnter and a
 * successful share both call Countdown, which rebuilds the remaining cooldown from a stored Unix
 * timestamp. OnCountdownComplete resets leftTime to 0 so sharing is allowed again.
 */
using MoreMountains.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CopyJoyPanel : BasePanel
{
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button shareBtn;
    [SerializeField] private Text content;
    [SerializeField] private Text redBagCnt;
    [SerializeField] private MMCountdown countdown;
    [SerializeField] private Text shareTxt;
    /// <summary>
    /// Blessing bonus from config 5; also substituted into the content text's format string.
    /// </summary>
    private int point;
    /// <summary>
    /// Seconds of cooldown left; any value &lt;= 0 lets OnShare run.
    /// </summary>
    private int leftTime;
    private DateTime lastTime;

    private GameManager gameMgr;
    protected override void Awake()
    {
        base.Awake();
        gameMgr = GameManager.instance;
    }
    void Start()
    {
        closeBtn.onClick.AddListener(OnExit);
        shareBtn.onClick.AddListener(OnShare);
        var pointCof = ConfigLoader.GetConfig<ConstConfig>(5);
        point = (int)pointCof.value;
        content.text = string.Format(pointCof.stringVal, point);
        UpdateWishCnt();

        // Reads leftTime, which is set by Countdown; a positive value shows the share as used.
        shareTxt.text = leftTime > 0 ? "1/1" : "0/1";
    }

    public override void OnEnter()
    {
        base.OnEnter();

        Countdown();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
    private void OnShare()
    {
        // Presses during an active cooldown do nothing.
        if (leftTime <= 0)
        {
            if (gameMgr.IsWebGL())
            {
                gameMgr.OnShareClick();
            }
            gameMgr.AddBlessingCnt(point);
            (UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateUI();

            OnExit();


            // Records now as the cooldown start, so Countdown can rebuild the remaining time after
            // a restart.
            gameMgr.SaveIntData(gameMgr.keyShareCDStartTime,(int)gameMgr.ConvertToUnixOfTime(DateTime.Now));

            shareTxt.text = "1/1";

            Countdown();
        }


    }
    //倒计时
    private void Countdown()
    {
        int timeStamp = gameMgr.GetIntData(gameMgr.keyShareCDStartTime, 0);
        // A stored 0 means no share has been recorded, so no cooldown runs and leftTime keeps its
        // value.
        if (timeStamp == 0)
        {
            countdown.StopCountdown();
            return;
        }
        TimeSpan timeSpan = DateTime.Now - gameMgr.StampToDateTime(timeStamp.ToString());
        // Example: a share 600 seconds ago gives 3600 - 600 = 3000 seconds left.
        leftTime = 3600 - (int)timeSpan.TotalSeconds;

        countdown.CountdownFrom = leftTime;
        // Removing before adding keeps repeated Countdown calls from stacking duplicate handlers.
        countdown.CountdownCompleteEvent.RemoveListener(OnCountdownComplete);
        countdown.CountdownCompleteEvent.AddListener(OnCountdownComplete);
        countdown.ResetCountdown();
        countdown.StartCountdown();
        countdown.transform.SetActive(true);
    }

    private void OnCountdownComplete()
    {
        shareTxt.text = "0/1";
        countdown.StopCountdown(); //停止倒计时组件
        countdown.transform.SetActive(false);//关闭倒计时组件
        leftTime = 0;
    }

    private void UpdateWishCnt()
    {
        int cnt = gameMgr.GetIntData(gameMgr.keyRedBagWish, 0);
        redBagCnt.text = cnt.ToString();
    }
}
