/*
 * Runs a timed red packet rain round. OnEnter readies the countdown without starting it, the start
 * button begins it and shows the three drop layers, and each tap on the catch button succeeds with
 * a configured percent chance. The countdown's completion event then calls AfterRain, which rolls
 * one drop per caught packet, adds the drops to the saved title counts and lists them as rows. The
 * second music track plays for the round and the first returns on exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;

/// <summary>
/// 红包雨界面
/// </summary>
public class RedBagRainPanel : BasePanel
{
	[SerializeField] private Transform rainTran;
	[SerializeField] private Transform resultTran;
	[SerializeField] private Button startBtn;
	[SerializeField] private Button getBtn;
	[SerializeField] private Button okBtn;
	[SerializeField] private Transform redBag;
	[SerializeField] private MMCountdown countdown;
	[SerializeField] private Transform content;
	[SerializeField] private Text resultCnt;
	[SerializeField] private MMFeedbacks resultFeedback;
	//红包父节点
	[SerializeField] private Transform dropParent;
	[SerializeField] private Transform dropParent2;
	[SerializeField] private Transform dropParent3;

	[SerializeField] private Transform dropDestinationParent;


	List<Transform> drops = new List<Transform>();
	List<Vector3> dropsPos = new List<Vector3>();
	List<Transform> drops2 = new List<Transform>();
	List<Vector3> drops2Pos = new List<Vector3>();
	List<Transform> drops3 = new List<Transform>();
	List<Vector3> drops3Pos = new List<Vector3>();
	List<Transform> dropDestinations = new List<Transform>();

	//获取红包概率
	int ratio;
	/// <summary>
	/// Packets caught this round: zeroed in OnEnter, raised by successful taps, and read by
	/// AfterRain as the number of drops to roll.
	/// </summary>
	int getCnts;

	GameManager gameMgr;

	protected override void Awake() {
		base.Awake();

		gameMgr = Singleton<GameManager>.instance;
	}

	void Start()
	{
		startBtn.onClick.AddListener(OnStart);
		getBtn.onClick.AddListener(OnGet);
		okBtn.onClick.AddListener(OnExit);

		// Catch chance as a percent, compared in OnGet against a roll from 0 to 100.
		ratio = (int)ConfigLoader.GetConfig<ConstConfig>((int)ConstType.RACIO).value;

		// Each layer's children and their starting local positions are recorded once, in child
		// order, so a layer's two lists share indices.
		foreach(Transform t in dropParent)
        {
			drops.Add(t);
			dropsPos.Add(t.localPosition);
		}

		foreach (Transform t in dropParent2)
		{
			drops2.Add(t);
			drops2Pos.Add(t.localPosition);
		}

		foreach (Transform t in dropParent3)
		{
			drops3.Add(t);
			drops3Pos.Add(t.localPosition);
		}

		foreach (Transform t in dropDestinationParent)
        {
			dropDestinations.Add(t);
		}

	}

	public override void OnEnter()
	{
		base.OnEnter();
		getCnts = 0;
		dropParent.SetActive(false);
		dropParent2.SetActive(false);
		dropParent3.SetActive(false);

		int time = gameMgr.adEffect.clickRedBagCfg.EffectTime;

		countdown.CountdownFrom = time;
		countdown.GetComponent<Text>().text = time.ToString();
		// Removing before adding keeps a single AfterRain subscription however often the panel is
		// entered.
		countdown.CountdownCompleteEvent.RemoveListener(AfterRain);
		countdown.CountdownCompleteEvent.AddListener(AfterRain);
		// Reset then stop leaves the countdown at its full time and idle until the start button is
		// pressed.
		countdown.ResetCountdown();
		countdown.StopCountdown();

		gameMgr.ChangeBgm(gameMgr.bgms[1]);

		rainTran.SetActive(true);
		startBtn.SetActive(true);
		resultTran.SetActive(false);

		UpdateRedBagCnt();
		getBtn.SetActive(false);
	}

	public override void OnExit()
	{
		base.OnExit();
		gameMgr.ChangeBgm(gameMgr.bgms[0]);
		(UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).PlayTween();
	}

	void OnStart()
	{
		startBtn.SetActive(false);
		getBtn.SetActive(true);
		countdown.ResetCountdown();
		countdown.StartCountdown();

		dropParent.SetActive(true);
		dropParent2.SetActive(true);
		dropParent3.SetActive(true);
	}

	void OnGet()
	{
		// With ratio 30, a roll of 12.4 is a catch and 57.0 is not, so about 30 percent of taps
		// add a packet.
		float random = UnityEngine.Random.Range(0f, 100f);
		//获取成功
		if (random < ratio)
		{
			getCnts++;
			redBag.SetActive(true);
			UpdateRedBagCnt();
			redBag.GetComponent<MMFeedbacks>().PlayFeedbacks();
		}
		DebugManager.Log($"红包雨获得红包  random:{random}   概率：{ratio}");
			
	}

	void UpdateRedBagCnt()
	{
		redBag.Find("Text").GetComponent<Text>().text = $"+{getCnts}";
	}

	void AfterRain()
	{
		rainTran.SetActive(false);
		resultTran.SetActive(true);
		resultFeedback.PlayFeedbacks();

		//需求修改：展示抢到的红包数量，生成天选掉落随机结果，堆叠展示
		resultCnt.text = $"本轮抢到{getCnts}个红包";

		//生成本轮红包雨随机掉落结果
		var redBagCfg = gameMgr.adEffect.clickRedBagCfg;
		int boxItemID = int.Parse(redBagCfg.Value);
		Dictionary<int, int> increment = new Dictionary<int, int>();

		// Fixed title drops apply only when more packets were caught than the fixed count. With 5
		// caught and a fixed count of 2, two drops are titles and three are random, but 2 caught
		// against 2 gives two random drops.
		bool isfix = false;
		int needFixCnt = gameMgr.GetNeedFixCnt(8);
		Debug.Log("红包雨固定掉落数：" + needFixCnt);

		if (getCnts > needFixCnt)
        {
			isfix = true;
		}
		int fixfinishCnt = 0;
		for (int i = 0; i < getCnts; i++)
		{
			int propID = 0;
			if (isfix && fixfinishCnt < needFixCnt)
            {
				//天选奖励掉落祝福语
				Dictionary<string, string> rightTitles = gameMgr.randomTitles;
				// The title is chosen uniformly by walking the dictionary to a random position,
				// then mapped to a TitleConfig id by name.
				int index = UnityEngine.Random.Range(0, rightTitles.Count);

				List<TitleConfig> configList = ConfigLoader.GetConfigsList<TitleConfig>();
				int ind = 0;

				string aimName = string.Empty;
				foreach (var item in rightTitles)
				{
					if (ind == index)
					{
						aimName = item.Key;
						break;
					}
					ind++;
				}
				
				propID = configList.Find(x => x.Name.Equals(aimName)).id;
				fixfinishCnt++;
					Debug.Log("红包雨固定掉落：" + aimName);
			}
			//随机掉落物
			if (!isfix || ((propID == 0) && fixfinishCnt >= needFixCnt))
            {
				propID = Drop.RandomDropGroup(boxItemID)[0].propID;
				Debug.Log("红包雨随机掉落：" + propID);
			}
			
			// Tallies rolls per prop id, so each id gets one row.
			if (increment.TryGetValue(propID, out var dropCount))
				increment[propID] = dropCount + 1;
			else
				increment.Add(propID, 1);
		}

		//隐藏上一轮的奖励展示
		foreach (Transform tran in content)
		{
			tran.SetActive(false);
		}

		//奖励展示
		int maxCnt = ConfigLoader.GetConfig<TitleConfig>(1).Limit;
		// Row "0" is the template, and missing rows are cloned from it and named by index. Extra
		// rows from a longer earlier round stay hidden.
		Transform itemT = content.Find(0.ToString());
		int ind2 = 0;
		foreach (KeyValuePair<int, int> pair in increment)
		{
			//发放本轮红包雨收获的祝福语
			gameMgr.GetDicIntData(gameMgr.keyHadTitle).TryGetValue(pair.Key, out var hadNum);

			// The held count plus the count caught is stored, capped at the Limit of title 1, while
			// the row shows the count caught.
			int newCnt = Math.Min(maxCnt, hadNum + pair.Value);
			gameMgr.AddStringDicData(gameMgr.keyHadTitle, pair.Key, newCnt);

			//如果当前标题为随机标题，刷新对应数据
			TitleConfig curTitleC = ConfigLoader.GetConfig<TitleConfig>(pair.Key);

			// The held count is already saved here, so only the title bookkeeping and the row are
			// skipped for an id with no TitleConfig.
			if (curTitleC == null)
			{
				Debug.LogError("红包获得数据错误");
				continue;
			}
				
			if(gameMgr.randomTitles.ContainsKey(curTitleC.Name))
            {
				// A caught title from the random set is marked "1" and the whole set is saved
				// again.
				gameMgr.randomTitles[curTitleC.Name] = 1.ToString();
				gameMgr.SaveAllStringDicData(gameMgr.keyRandomTitles, gameMgr.randomTitles);
			}

			Transform t = content.Find(ind2.ToString());
			if (t == null)
			{
				t = Instantiate(itemT, content, false);
				t.name = ind2.ToString();
			}
			t.Find("Name").GetComponent<Text>().text = ConfigLoader.GetConfig<TitleConfig>(pair.Key).Name;
			t.Find("Count").GetComponent<Text>().text = $"x{pair.Value}";
			t.SetActive(true);

			// Only shown rows advance the index, so rows stay contiguous from "0".
			ind2++;
		}

		//更新祝福语展示
		(UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateRandomTitle();
	}
}
