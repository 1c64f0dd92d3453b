/*
 * Area leaderboard. In WebGL, Start asks GameManager for rank data and passes ShowRank as the
 * callback. Other builds use a fixed sample list. ShowRank sorts areas by score, reuses or clones
 * rows from a template, and styles the top three. ShowMyIcon then marks the rows matching the
 * player's saved area. An optional hidden button uploads rank data after repeated presses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankPanel : BasePanel
{

    #region UI Parameter

    [SerializeField] private Transform rankContent;
    /// <summary>
    /// Needs at least four colors: three for the top ranks and one for the rest.
    /// </summary>
    [SerializeField] private List<Color> colors;
    [SerializeField] private List<GameObject> effects;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button changeBtn;
    [SerializeField] private Button cheatBtn;

    /// <summary>
    /// The first three labels go to ranks 1 to 3, and the fourth goes to every later rank.
    /// </summary>
    readonly List<string> FirstThreeState = new List<string>
    {
        "紫气东来",
        "万福金安",
        "大富大贵",
        "前程似锦"
    };
    /// <summary>
    /// Rows filled by the last ShowRank call; ShowMyIcon walks only these.
    /// </summary>
    List<Transform> targets = new List<Transform>();
    /// <summary>
    /// Counts presses on the optional cheat button; OnEnter resets it to 0.
    /// </summary>
    int cnt;
    private GameManager gameMgr;
    #endregion

    void Start()
    {
        gameMgr = GameManager.instance;
        closeBtn.onClick.AddListener(OnExit);

        changeBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.PushPanel(UIPanelType.SelectAreaPanel);
        });

        //获取排行榜数据
        if (gameMgr.IsWebGL())
        {
            gameMgr.CallGetAreaRank(ShowRank);
        }
        else
        {
            var datas = new List<RankData>();
            datas.Add(new RankData()
            {
                area = "广东",
                score = 8
            });
            datas.Add(new RankData()
            {
                area = "湖南",
                score = 5
            });
            datas.Add(new RankData()
            {
                area = "湖北",
                score = 10
            });
            datas.Add(new RankData()
            {
                area = "上海",
                score = 3
            });
            datas.Add(new RankData()
            {
                area = "河南",
                score = 3
            });
            datas.Add(new RankData()
            {
                area = "福建",
                score = 1
            });

            ShowRank(datas);
        }
        // The button is optional, so a missing reference leaves this feature off.
        if (cheatBtn)
        {
            cheatBtn.onClick.AddListener(() =>
            {
                cnt++;
                // The upload fires on the 51st press, and the count then starts over.
                if (cnt > 50)
                {
                    DebugManager.Log("测试作弊上传排行榜数据");
                    gameMgr.CallSetAreaRank();
                    cnt = 0;
                }
            });
        }

       

    }

    public override void OnEnter()
    {
        base.OnEnter();
        cnt = 0;

        DebugManager.Log("显示排行榜页面 OnEnter");
    }

    #region 微信小游戏接口

    private void ShowRank(List<RankData> rankDatas)
    {
        //隐藏模板展示物体
        foreach (Transform item in rankContent)
        {
            // Hides every child, including the template and rows from earlier calls. A null result
            // therefore leaves the list empty.
            item.SetActive(false);
        }

        if (rankDatas == null)
        {
            return;
        }

        //重置临时存储数据
        targets.Clear();

        //地区排序
        rankDatas.Sort((x, y) => y.score.CompareTo(x.score));

        Transform temple = rankContent.Find("temple");
        // This local counter is separate from the cheat-press field of the same name. It serves as
        // the row index and the row name.
        int cnt = 0;
        foreach (var item in rankDatas)
        {
            //没有物体则复制
            Transform target = rankContent.Find(cnt.ToString());
            // Rows are found by index name and cloned from the template only the first time, so
            // later calls reuse them.
            if (target == null)
            {
                target = Instantiate(temple, rankContent, false);
                target.name = cnt.ToString();
            }
            //设置信息
            var rankTxt = target.Find("RankNum").GetComponent<Text>();
            rankTxt.text = (cnt + 1).ToString();
            target.Find("Area").GetComponent<Text>().text = item.area;
            target.Find("Number").GetComponent<Text>().text = item.score.ToString();
            var stateTxt = target.Find("State").GetComponent<Text>();

            if (cnt < 3)
            {
                rankTxt.color = colors[cnt];
                stateTxt.text = FirstThreeState[cnt];
                stateTxt.color = colors[cnt];

                // Each top-three row gets a new copy of its effect prefab placed under its Effect
                // child.
                GameObject obj = Instantiate(effects[cnt]);
                obj.transform.SetParent(target.Find("Effect"), false);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
            }
            else
            {
                rankTxt.color = Color.white;
                stateTxt.color = colors[3];
                stateTxt.text = FirstThreeState[3];
            }

            // Each row's icon uses the player's own head sprite when one is loaded.
            if (gameMgr.headSprite != null)
            {
                target.Find("Icon").GetComponent<Image>().sprite = gameMgr.headSprite;
            }

            targets.Add(target);
            target.SetActive(true);
            cnt++;
        }

        // Area 0, the default, means no area is saved, so no row is marked.
        ShowMyIcon(gameMgr.GetIntData(gameMgr.keyUserArea, 0));
    }

    public void ShowMyIcon(int myAreaId)
    {
        //获取自己的地区信息
        if (myAreaId > 0)
        {
            var configs = ConfigLoader.GetConfigsList<ProvinceConfig>();
            // Maps the saved id to a province name; the id must exist in the configs.
            string myArea = configs.Find(x => x.id == myAreaId).Province;
            //展示地区信息
            foreach (Transform item in targets)
            {
                // Matches by the displayed area text, so the config name must equal the rank
                // data's area string.
                bool res = item.Find("Area").GetComponent<Text>().text.Equals(myArea);

                item.Find("Icon").SetActive(res);
            }
        }
        else
        {
            foreach (Transform item in targets)
            {
                item.Find("Icon").SetActive(false);
            }
        }
    }
    #endregion
}
