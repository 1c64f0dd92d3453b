/*
 * Shows the friends ranking that WeChat draws as open data over the rankBody image. The panel
 * opens it on entry and hides it when closed, but only in a WebGL build.
 */
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;

public class FriendsRankPanel : BasePanel
{
    [SerializeField] private RawImage rankBody;
    [SerializeField] private Transform rankContent;
    [SerializeField] private Button closeBtn;
    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            OnExit();
            if (GameManager.instance.IsWebGL())
            {
                WXBase.HideOpenData();
            }
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        ShowRankWX();
    }

    #region 微信小游戏接口
    void ShowRankWX()
    {
        if (GameManager.instance.IsWebGL())
        {
            //获取Icon坐标值
            Vector3 pos = rankBody.transform.position;
            //获取游戏界面分辨率
            CanvasScaler canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
            //分辨率倍数值
            float countX = Screen.width / canvasScaler.referenceResolution.x;
            //需要设置的图片的宽高
            int width = (int)(rankBody.rectTransform.rect.width * countX);
            // Height also uses the width ratio, so a 400x600 rect at 1.5 becomes 600x900 pixels.
            int height = (int)(rankBody.rectTransform.rect.height * countX);
            // Subtracting from Screen.height makes y count from the top of the screen.
            WXBase.ShowOpenData(rankBody.texture, (int)pos.x, Screen.height - (int)pos.y, width, height);
        }

    }

    #endregion
}
