/*
 * Base for UI panels that show or hide themselves by switching a CanvasGroup's alpha and raycast
 * blocking, and that report closing through an optional callback.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{
    public System.Action closeCallback;

    protected CanvasGroup canvasGroup;

    protected virtual void Awake()
    {
        // OnEnter and OnExit use this cached CanvasGroup, so one must exist on the same object.
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public virtual void OnEnter()
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnExit()
    {
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;

        // The callback runs only after the panel is hidden; if none is set, nothing runs.
        closeCallback?.Invoke();
    }
}
