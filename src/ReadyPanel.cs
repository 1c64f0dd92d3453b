/*
 * Start-of-game prompt. Each time it opens, it shows the click count from level config 1; its
 * button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyPanel : BasePanel
{
    [SerializeField] private Button closeBtn;
    [SerializeField] private Text content;

    protected override void Awake()
    {
        base.Awake();
        closeBtn.onClick.AddListener(OnExit);
    }

    public override void OnEnter()
    {
        base.OnEnter();


        content.text = ConfigLoader.GetConfig<LevelConfig>(1).ClickCnt.ToString();
    }


}
