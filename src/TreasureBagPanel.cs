/*
 * Shows the treasure bag: the saved level and its config, an experience bar, the held count of
 * every title as rows paged six at a time, and the wish count. When at least one of every title is
 * held, the one-key exchange takes one of each, saves the rest and adds one wish. It then rebuilds
 * the view and stores the level's click reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Feedbacks;

/// <summary>
/// 藏宝袋
/// </summary>
public class TreasureBagPanel : BasePanel
{
	[SerializeField] private Button closeBtn;
	[SerializeField] private Button okBtn;
	[SerializeField] private Button leftBtn;
	[SerializeField] private Button rightBtn;
	[SerializeField] private Button oneKeyBtn;
	[SerializeField] private Transform content;

	[SerializeField] private Text LvTitle;
	[SerializeField] private Text LvCnt;
	[SerializeField] private Image LvFill;
	[SerializeField] private Text redBagCnt;
	[SerializeField] private MMFeedbacks soundFeedbacks;

	[SerializeField] private Text pageTxt;
	[SerializeField] private Button leftPageBtn;
	[SerializeField] private Button rightPageBtn;

    readonly string lvTitleStr = "祈福值：";
	List<TreasureBagConfig> treasureBagConfigs = new List<TreasureBagConfig>();
	List<TitleConfig> allTitleConfigs = new List<TitleConfig>();
	Dictionary<int, int> titleDic;
	List<Transform> targets = new List<Transform>();

	int curLevel;
	int curExp;
	TreasureBagConfig curConfig;
	GameManager gameMgr;

	int curInd;
	int totalPageCnt;

	protected override void Awake()
	{
		base.Awake();

		gameMgr = Singleton<GameManager>.instance;

		treasureBagConfigs = ConfigLoader.GetConfigsList<TreasureBagConfig>();
		allTitleConfigs = ConfigLoader.GetConfigsList<TitleConfig>();

		closeBtn.onClick.AddListener(OnExit);
		oneKeyBtn.onClick.AddListener(OnOneKey);
		leftPageBtn.onClick.AddListener(OnLeftPage);
		rightPageBtn.onClick.AddListener(OnRightPage);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		InitUI();
	}

	void InitUI()
	{
		// A saved level of 0 means none yet and is shown as level 1.
		curLevel = gameMgr.GetIntData(gameMgr.keyTrusureBagLevel, 0);
		if (curLevel == 0)
		{
			curLevel = 1;
		}
		curConfig = treasureBagConfigs.Find(x => x.Level == curLevel);
		LvCnt.text = curLevel.ToString();
		LvTitle.text = $"{lvTitleStr}{curConfig.ClickCnt}";
				
		curExp = gameMgr.GetIntData(gameMgr.keyTrusureBagExp, 0);
		// Example: 30 experience against a level needing 120 fills a quarter of the bar, and a
		// level needing 0 shows it full.
		if (curConfig.Exp != 0)
		{
			LvFill.fillAmount = (float)curExp / curConfig.Exp;

		}
        else
        {
			LvFill.fillAmount = 1f;
		}

		//清除展示
		foreach (Transform t in content)
		{
			t.SetActive(false);
		}

		titleDic = gameMgr.GetDicIntData(gameMgr.keyHadTitle);
		
		targets.Clear();

		//祝福语列表
		Transform t2 = content.Find(0.ToString());
		int ind = 0;
		foreach (var item in allTitleConfigs)
		{
			Transform target = content.Find(ind.ToString());
			if (target == null)
			{
				target = Instantiate(t2, content, false);
				target.name = ind.ToString();
			}
			string title = item.Name;
			int cnt = 0;
			if (titleDic != null && titleDic.Count > 0 && titleDic.ContainsKey(item.id))
			{
				cnt = titleDic[item.id];
			}
			target.Find("Button/Text").GetComponent<Text>().text = title;
			// Counts are padded to three digits, so 5 shows as "005/1".
			target.Find("Button/Count").GetComponent<Text>().text = $"{cnt.ToString("000")}/1";

			targets.Add(target);
			target.SetActive(true);

			ind++;
		}

		// The page count rounds up, so 14 titles give 2 full pages plus 1.
		totalPageCnt = targets.Count / 6;
        if (targets.Count % 6 > 0)
        {
			totalPageCnt++;
        }
		curInd = 0;
		int wish = gameMgr.GetIntData(gameMgr.keyRedBagWish, 0);
		redBagCnt.text = wish.ToString();
	}

	void OnOneKey()
	{
		if (HadAllKindTitles())
		{
			soundFeedbacks.PlayFeedbacks();

			Dictionary<int, TitleConfig> titleConfigDic = ConfigLoader.GetConfigs<TitleConfig>();
			List<int> needRemove = new List<int>();

			// Ids are read as keys 1 through the count, which requires config ids to run from 1
			// without gaps. Each count drops by one, and emptied entries are removed so
			// HadAllKindTitles fails until they are regained.
			for (int i = 1; i <= titleConfigDic.Count; i++)
            {
				int id = titleConfigDic[i].id;
				titleDic[id]-=1;
				if(titleDic[id] <= 0)
                {
					needRemove.Add(id);
				}
            }

            for (int i = 0; i < needRemove.Count; i++)
            {
				titleDic.Remove(needRemove[i]);
            }

			Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (KeyValuePair<int, int> item in titleDic)
            {
				dic.Add(item.Key.ToString(), item.Value.ToString());
            }

			gameMgr.SaveAllStringDicData(gameMgr.keyHadTitle, dic);

			gameMgr.ChangeRedBagWish(1);
			// InitUI reloads titleDic and curConfig and resets paging before the click reward is
			// read from curConfig.
			InitUI();

			gameMgr.CurClickReward = curConfig.ClickCnt;
			gameMgr.SaveIntData(gameMgr.keyClickReward, curConfig.ClickCnt);

			gameMgr.ShowTips($"兑换成功：兑换成功1个愿望");
		}
		else
		{
			gameMgr.ShowTips($"祝福语数量不足，无法兑换");
		}
	}

	bool HadAllKindTitles()
	{
		bool result = true;

		Dictionary<int, TitleConfig> titleConfigDic = ConfigLoader.GetConfigs<TitleConfig>();
        foreach (KeyValuePair<int, TitleConfig> item in titleConfigDic)
        {
			// A title counts as held when its id is a key, because exchanged-out titles are
			// removed rather than kept at zero.
			if (!titleDic.ContainsKey(item.Key))
			{
				result = false;
				break;
			}
        }

		return result;
	}

	void OnLeftPage()
	{
		if(totalPageCnt > 0)
		{
			// Stepping left re-shows up to six rows from the new page's start, which is rows 0 to
			// 5 at page 0.
			curInd--;
			if (curInd <= 0)
            {
				curInd = 0;
            }
			int start = curInd*6;
			for (int i = start; i < start+6 && i < targets.Count; i++)
			{
				targets[i].SetActive(true);
			}
		}
	}

	void OnRightPage()
	{
		if (totalPageCnt > 0)
		{
			curInd++;
			// Clamped to the last page. Stepping right hides the six rows before the new page's
			// start, so moving to page 1 hides rows 0 to 5.
			if(curInd >= totalPageCnt - 1)
			{
				curInd = totalPageCnt - 1;
			}
			int start = curInd * 6;
			for (int i = Math.Max(0, start - 6); i < start; i++)
			{
				targets[i].SetActive(false);
			}
		}
	}
}
