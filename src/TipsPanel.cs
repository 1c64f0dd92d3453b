/*
 * Shows a message text in a panel whose close button calls the inherited OnExit handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : BasePanel
{
    [SerializeField] Button closeBtn;
    [SerializeField] Text text;

    protected override void Awake()
    {
        base.Awake();

        closeBtn.onClick.AddListener(OnExit);

    }

    public void Init(string txt)
    {
        // Each call replaces the previous message rather than appending to it.
        text.text = txt;

    }
}
