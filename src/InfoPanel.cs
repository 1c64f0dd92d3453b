/*
 * Two-page help panel. Each arrow button shows one content block, hides the other, and sets the
 * page label.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : BasePanel
{
    [SerializeField] private Button closeBtn;
    [SerializeField] private Transform content1;
    [SerializeField] private Transform content2;
    [SerializeField] private Text pageTxt;
    [SerializeField] private Button leftPageBtn;
    [SerializeField] private Button rightPageBtn;

    private void Start()
    {
        // Opens on page 1. The page label keeps its scene text until an arrow button is pressed.
        content1.SetActive(true);
        content2.SetActive(false);

        closeBtn.onClick.AddListener(OnExit);

        leftPageBtn.onClick.AddListener(OnClickLeftPage);
        rightPageBtn.onClick.AddListener(OnClickRightPage);
    }

    private void OnClickLeftPage()
    {
        content1.SetActive(true);
        content2.SetActive(false);
        pageTxt.text = "1/2";
    }

    private void OnClickRightPage()
    {
        content1.SetActive(false);
        content2.SetActive(true);
        pageTxt.text = "2/2";
    }
}
