/*
 * Pops up the name of a newly granted title and plays its feedback. Closing it tells GamePanel to
 * light the matching title slot.
 */
using MoreMountains.Feedbacks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetBlessNamePanel : BasePanel
{
    [SerializeField] private Button closeBtn;
    [SerializeField] private Text nameTxt;
    [SerializeField] private Transform normalBg;
    [SerializeField] private Transform lightBg;
    [SerializeField] private List<AudioClip> audioes;

    private MMFeedbacks feedbacks;

    protected override void Awake()
    {
        base.Awake();
        // Feedbacks are initialized once here, so Init only has to play them.
        feedbacks = GetComponent<MMFeedbacks>();
        feedbacks.Initialization();
        closeBtn.onClick.AddListener(OnExit);
    }

    /// <summary>
    /// Call this each time a title is granted; it replaces the shown name.
    /// </summary>
    public void Init(string title)
    {
        nameTxt.text = title;
        feedbacks.PlayFeedbacks();
    }

    public override void OnExit()
    {
        base.OnExit();
        (UIManager.Instance.GetPanel(UIPanelType.GamePanel)as GamePanel).AfterGetTitle();
    }

}
