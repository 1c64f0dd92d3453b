/*
 * Offers a reset in exchange for a rewarded video. On entry a video is requested with a completion
 * callback. A fully watched video, or a tap when no ad is available, resets state, adds the
 * configured points, refreshes the game panel and opens the ready panel.
 */
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
/// <summary>
/// 重置24小时界面
/// </summary>
public class ResetPanel : BasePanel
{
	[SerializeField] private Button closeBtn;
	[SerializeField] private Button cancleBtn;
	[SerializeField] private Button adBtn;
	[SerializeField] private Text text;

	int point;
	WXRewardedVideoAd ad;
	bool noAd;

	GameManager gameMgr;

	protected override void Awake() {
		base.Awake();

		gameMgr = Singleton<GameManager>.instance;
	}
	void Start()
	{
		closeBtn.onClick.AddListener(OnExit);
		cancleBtn.onClick.AddListener(OnExit);
		adBtn.onClick.AddListener(OnAd);

		point = (int)ConfigLoader.GetConfig<ConstConfig>((int)ConstType.RESET_GET_POINT).value;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// A callback with isEnded false, such as a video closed early, grants nothing.
		noAd = gameMgr.LoadAd("YOUR_AD_UNIT_ID", (bool isEnded) =>
		{
			if (isEnded)
			{
				gameMgr.OnReset();
				gameMgr.AddBlessingCnt(point);
				(UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateUI();
				UIManager.Instance.PushPanel(UIPanelType.ReadyPanel);
				OnExit();
			}
		}, out ad);
	}


	void OnAd()
    {
		// With no ad object and noAd false, the tap does nothing.
		if(ad != null)
        {
			// 显示广告
			ad.Show();
		}
		
		if (noAd)
		{
			gameMgr.OnReset();
			gameMgr.AddBlessingCnt(point);
			(UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateUI();
			UIManager.Instance.PushPanel(UIPanelType.ReadyPanel);
			OnExit();
		}
	}
}
