/*
 * Shows the player's saved wishes one page at a time, alongside the user's avatar, name and a
 * count of days since the first wish. It also lets the player cycle background frames and capture
 * the current one to the photo album. OnEnter reads everything from the GameManager that Awake
 * caches, and the page buttons then move curInd within the wishes list that OnEnter loaded. curInd
 * is not reset on entry, so the panel reopens on the last viewed page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class WishListPanel : BasePanel
{
    [SerializeField]
    private Text PageTxt;
    [SerializeField]
    private Button leftPageBtn;
    [SerializeField]
    private Button rightPageBtn;
    [SerializeField]
    private Transform wishContent;
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Image userIcon;
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Button refreshBtn;
    [SerializeField]
    private Button shareBtn;
    [SerializeField]
    private Text wishDayTxt;
    [SerializeField]
    private List<Sprite> icons;
    [SerializeField]
    private List<Transform> selectBgs;

    /// <summary>
    /// Index into selectBgs of the frame currently shown; OnRefresh advances it and OnShare
    /// captures that frame.
    /// </summary>
    private int curBgInd;
    private int curInd;
    private int totalPageCnt;
    private Text firstContent;
    private GameManager gameMgr;
    public InputField input;
    
    List<string> wishes = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        gameMgr = GameManager.instance;
    }
    private void Start()
    {
        closeBtn.onClick.AddListener(OnExit);
        leftPageBtn.onClick.AddListener(OnLeftPage);
        rightPageBtn.onClick.AddListener(OnRightPage);
        refreshBtn.onClick.AddListener(OnRefresh);
        shareBtn.onClick.AddListener(OnShare);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if(gameMgr.headSprite != null)
        {
            userIcon.sprite = gameMgr.headSprite;
        }
        userName.text = gameMgr.userName;

        wishes = gameMgr.GetStringListData(gameMgr.keyBlessingContents);
        // The text under the child named 0 displays whichever wish curInd points at.
        firstContent = wishContent.Find("0/WishContent").GetComponent<Text>();
        if (wishes != null)
        {
            totalPageCnt = wishes.Count;

            UpdatePageTxt();
            firstContent.text = wishes[curInd];
        }
        else {
            PageTxt.text = "0/0";
            firstContent.text = string.Empty;
        }

        int time = gameMgr.GetIntData(gameMgr.keyFirstWishDay);
        int day = 0;
        if (time > 0) {
            // Whole days since the stored first-wish timestamp, plus one so the first day reads
            // 001; with no stored time it reads 000.
            day = (int)(DateTime.Now - gameMgr.StampToDateTime(time.ToString())).TotalDays;
            day++;
        }
        wishDayTxt.text = "祈福第" + day.ToString("000") + "天";
    }

    private void OnRefresh()
    {
        // Hides the current frame, wraps the index to 0 after the last one and shows the next, so
        // the visible frame moves along the list.
        selectBgs[curBgInd].SetActive(false);
        curBgInd++;
        if(curBgInd > selectBgs.Count - 1)
        {
            curBgInd = 0;
        }
        selectBgs[curBgInd].SetActive(true);
    }
    
    private void OnShare(){
        // UI截图
        String path = Application.persistentDataPath + "/wish.png";
        // The refresh button is hidden before the capture coroutine starts and shown again only in
        // its callback, just before the file at p is saved to the album.
        refreshBtn.SetActive(false);
        StartCoroutine(gameMgr.CaptureByUI(selectBgs[curBgInd].GetComponent<RectTransform>(),path,(string p) => {
            refreshBtn.SetActive(true);
            gameMgr.SaveImgToAlbum(p);
        }));

    }

    // 测试UI截图
    public void Test() {
        // UI截图
        String path = Application.persistentDataPath + "/wish.png";
        StartCoroutine(gameMgr.CaptureByUITest(selectBgs[curBgInd].GetComponent<RectTransform>(),path,(string p) => {
            refreshBtn.SetActive(true);
            gameMgr.SaveImgToAlbum("http:/"+p);
        }));
    }

    private void UpdatePageTxt()
    {
        // Displays curInd 1-based, so the first of 5 wishes reads 1/5.
        PageTxt.text = Util.StringBuilder(curInd + 1,"/",totalPageCnt);
    }

    private void OnLeftPage(){
        if (totalPageCnt > 0){
            curInd--;
            // Clamped at 0, so pressing left on the first page only redraws it.
            if (curInd <=0){
                curInd = 0;
            }
            UpdatePageTxt();
            firstContent.text = wishes[curInd];
        }
    }

    private void OnRightPage(){
        if (totalPageCnt > 0){
            curInd++;
            // Clamped at the last index, so with 3 wishes curInd never goes past 2.
            if (curInd>= (totalPageCnt - 1)){
                curInd = totalPageCnt - 1;
            }
            UpdatePageTxt();

            firstContent.text = wishes[curInd];
        }
    }
}
