/*
 * Lets the player pick a province once. The saved area id, 0 when none, sets the name label and
 * which change button is shown. The province list is built as rows that highlight on tap and
 * record the choice. The active change button is shown only while no area id above 0 is stored, so
 * saving happens from that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;

/// <summary>
/// 修改省份界面
/// </summary>
public class SelectAreaPanel : BasePanel
{
	[SerializeField] private Text userName;
	[SerializeField] private Text curArea;
	[SerializeField] private Image userIcon;
	[SerializeField] private Transform content;
	[SerializeField] private Button changeBtn;
	[SerializeField] private Button grayChangeBtn;
	[SerializeField] private Button closeBtn;

	int selectAreaId;
	List<ProvinceConfig> provinceConfigs;
	List<Transform> targets = new List<Transform>();

	GameManager gameMgr;

	void Start()
	{
		gameMgr = Singleton<GameManager>.instance;
		closeBtn.onClick.AddListener(OnExit);
		changeBtn.onClick.AddListener(OnChange);
		InitUI();
	}

	void InitUI()
	{
		provinceConfigs = ConfigLoader.GetConfigsList<ProvinceConfig>();
		userName.text = gameMgr.userName;
		int userArea = gameMgr.GetIntData(gameMgr.keyUserArea, 0);

		string curAreaName = String.Empty;
		if (userArea > 0)
		{
			curAreaName = provinceConfigs.Find(x => x.id == userArea).Province;
			curArea.text = curAreaName;
		}
		else
        {
			curArea.text = "未知";
		}

		UpdateChangeBtn(userArea);

		//头像
		Sprite icon = gameMgr.headSprite;
		if (icon != null)
		{
			userIcon.sprite = icon;
		}
		else
		{
			DebugManager.Log("用户头像为空");
		}

		// Rows are reused by their index names and cloned from row "0" when missing. Clearing
		// targets and replacing listeners leaves each row with one handler.
		targets.Clear();

		//地区列表
		Transform t = content.Find(0.ToString());
		int ind = 0;
		foreach (var item in provinceConfigs)
		{
			Transform target = content.Find(ind.ToString());
			if (target == null)
			{
				target = Instantiate(t, content, false);
				target.name = ind.ToString();
			}
			target.Find("Area").GetComponent<Text>().text = item.Province;

			// Highlighting matches by province name, so with no saved area the empty name matches
			// no row.
			bool isCur = curAreaName.Equals(item.Province);
			target.Find("NormalBg").SetActive(!isCur);
			target.Find("LightBg").SetActive(isCur);

			Button btn = target.GetComponent<Button>();
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() => {
				foreach (var t in targets)
				{
					t.Find("LightBg").SetActive(false);
					t.Find("NormalBg").SetActive(true);
				}
				target.Find("LightBg").SetActive(true);
				target.Find("NormalBg").SetActive(false);
				// The id is the row index plus one, so row "3" gives 4, which relies on province
				// ids being 1-based in list order.
				selectAreaId = int.Parse(target.name)+1;
			});

			target.SetActive(true);
			targets.Add(target);
			ind++;
		}

	}

	void UpdateChangeBtn(int areaId)
    {
		changeBtn.SetActive(areaId <= 0);
		grayChangeBtn.SetActive(areaId > 0);
	}

	void OnChange()
	{
		// Nothing is saved until a row has been tapped.
		if (selectAreaId > 0)
		{
			gameMgr.SaveIntData(gameMgr.keyUserArea, selectAreaId);
			curArea.text = provinceConfigs.Find(x => x.id == selectAreaId).Province;
			(UIManager.Instance.GetPanel(UIPanelType.RankPanel) as RankPanel).ShowMyIcon(selectAreaId);
			UpdateChangeBtn(selectAreaId);
			OnExit();
		}
	}

}
