using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Offers the bless ad: the multiplier and its effect time are shown, the ad button plays the ad and
/// gives the reward, the cancel button closes and hands on to onCancel.
/// </summary>
public class BlessAdPanel : RedBagAdPanel
{
    [SerializeField] private Text valueTxt;
    [SerializeField] private Text effectTimeTxt;

    public void Init(string value, string effectTime, UnityAction onShow, UnityAction onReward, UnityAction onCancel)
    {
        valueTxt.text = value;
        effectTimeTxt.text = effectTime;
        Init(() => ShowAd(onShow, onReward), onCancel);
    }

    /// <summary>
    /// Plays the ad as ResetPanel does: when LoadAd makes no ad object the reward comes at once,
    /// otherwise when the ad was watched to the end.
    /// </summary>
    public static void ShowAd(UnityAction onShow, UnityAction onReward)
    {
        onShow?.Invoke();
        var noAd = GameManager.instance.LoadAd("YOUR_AD_UNIT_ID", isEnded =>
        {
            if (isEnded) onReward?.Invoke();
        }, out var ad);
        if (ad != null) ad.Show();
        if (noAd) onReward?.Invoke();
    }
}
