using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Offers the cat ad: the blessing points it gives are shown; the buttons work as BlessAdPanel's.
/// </summary>
public class CatAdPanel : RedBagAdPanel
{
    [SerializeField] private Text pointTxt;

    public void Init(string point, UnityAction onShow, UnityAction onReward, UnityAction onCancel)
    {
        pointTxt.text = point;
        Init(() => BlessAdPanel.ShowAd(onShow, onReward), onCancel);
    }
}
