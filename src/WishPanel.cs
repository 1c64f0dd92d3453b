/*
 * Lets the player write a wish, choose a decorative icon and spend one wish chance to save the
 * wish into GameManager's stored list. Entering the panel clears the new-wish flag, restores the
 * saved icon, shows the remaining chance count, and notifies GameManager's callback and the
 * GamePanel red dot. Input edits are filtered against the words loaded from ShieldingConfig in
 * Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class WishPanel : BasePanel
{
    [SerializeField] 
    private Image icon;
    [SerializeField] 
    private Button refreshBtn;
    [SerializeField] 
    private Text wishContent;
    [SerializeField] 
    private InputField inputField;
    [SerializeField] 
    private Button costBtn;
    [SerializeField] 
    private Button closeBtn;
    [SerializeField] 
    private Text redBagCnt;
    [SerializeField] 
    private List<Sprite> icons;
    
    private int iconInd;
    private Dictionary<int, ShieldingConfig> shielding = new Dictionary<int, ShieldingConfig>();
    /// <summary>
    /// Prefix the input is reset to after a wish; OnCost treats text equal to it as empty.
    /// </summary>
    private readonly string defaultStr = "愿望：";
    private GameManager gameMgr;
    /// <summary>
    /// When true, OnCost saves a wish even with no chances left; Start sets it back to false.
    /// </summary>
    public bool test = false;

    protected override void Awake()
    {
        base.Awake();
        gameMgr = GameManager.instance;
    }

    private void Start()
    {
        shielding = ConfigLoader.GetConfigs<ShieldingConfig>();
        refreshBtn.onClick.AddListener(OnRefresh);
        closeBtn.onClick.AddListener(OnExit);
        costBtn.onClick.AddListener(OnCost);
        inputField.onValueChanged.AddListener(OnInputChanged);
        test = false;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // 清理红点
        gameMgr.SaveIntData(gameMgr.keyRedBagWishNew,0);

        iconInd = gameMgr.GetIntData(gameMgr.keyWishIconInd);
        icon.sprite = icons[iconInd];
        UpdateWishCnt();
        gameMgr.wishCallback?.Invoke();
        (UIManager.Instance.GetPanel(UIPanelType.GamePanel) as GamePanel).UpdateWishRed();
    }

    private void OnInputChanged(string t)
    {
        if(shielding == null || shielding.Count==0)
        {
            return;
        }
        string content = t.Replace(" ", "");
        string chineseStr = "";
        // After spaces are removed, only characters from 0x4E00 to 0x9FA5, the CJK Unified
        // Ideographs block, are kept for matching.
        for(int i=0; i<content.Length;i++)
        {
            if (content[i] >= 0x4e00 && content[i] <= 0x9fa5)
            {
                    chineseStr += content[i].ToString();
            }
        }
        //  具体屏蔽次
        string target = string.Empty;
        foreach(var item in shielding)
        {
            string words = item.Value.name;
            // On a match, every character of the word is removed from the whole input text
            // wherever it appears, not only where the word occurs.
            if(chineseStr.Contains(words) && !item.Equals(""))
            {
                string cur = inputField.text;
                char[] chars = words.ToCharArray();
                int len = chars.Length;
                for(int j=0; j<len; j++)
                {
                    cur = cur.Replace(chars[j].ToString(), target);
                }
                inputField.text = cur;
            }
        }
    }

    private void OnRefresh()
    {
        iconInd++;
        // Wraps to the first icon after the last; the index is saved so that OnEnter restores it.
        if(iconInd >= icons.Count)
        {
            iconInd = 0;
        }
        //改变当前的展示
        icon.sprite = icons[iconInd];
        gameMgr.SaveIntData(gameMgr.keyWishIconInd, iconInd);
    }

    private void OnCost()
    {
        if(string.IsNullOrWhiteSpace(wishContent.text) || wishContent.text.Equals(defaultStr))
        {
            DebugManager.Log("愿望内容为空，不进行许愿");
            return;
        }
        // Saves the text, then calls ChangeRedBagWish with -1. It records a first-wish time only
        // when none is stored yet, using the ConvertToUnixOfTime value cast to int, which
        // WishListPanel turns back into a day count.
        if(gameMgr.GetIntData(gameMgr.keyRedBagWish) > 0 || test)
        {
            // 添加消耗一个许愿机会
            gameMgr.AddStringListData(gameMgr.keyBlessingContents, wishContent.text);
            gameMgr.ChangeRedBagWish(-1);
            // 设置开始祈福日期
            if(gameMgr.GetIntData(gameMgr.keyFirstWishDay) == 0)
            {
                gameMgr.SaveIntData(gameMgr.keyFirstWishDay, (int)(gameMgr.ConvertToUnixOfTime(DateTime.Now)));
            }

            UpdateWishCnt();
            inputField.text = defaultStr;
        }
    }
    
    void UpdateWishCnt()
    {
        int count = gameMgr.GetIntData(gameMgr.keyRedBagWish);
        redBagCnt.text = "x" + count.ToString();
    }
}
