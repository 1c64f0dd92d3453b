/*
 * Two-choice ad prompt. Init plays the feedback and binds fresh handlers to both buttons. The ad
 * button runs its callback before closing; cancel closes first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RedBagAdPanel : BasePanel
{
    [SerializeField] private Button adBtn;
    [SerializeField] private Button cancelBtn;

    public void Init(UnityEngine.Events.UnityAction adCall, UnityEngine.Events.UnityAction cancelCall)
    {
        GetComponent<MoreMountains.Feedbacks.MMFeedbacks>().PlayFeedbacks();
        // Clearing the listeners first keeps repeated Init calls from stacking earlier callbacks.
        adBtn.onClick.RemoveAllListeners();
        adBtn.onClick.AddListener(() =>
        {
            adCall?.Invoke();
            OnExit();
        });  
        cancelBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.AddListener(()=> 
        {
            OnExit();
             cancelCall?.Invoke();
        });
    }

}
