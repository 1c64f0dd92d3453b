using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes each panel from its prefab under the Canvas on first use and keeps it.
/// </summary>
public class UIManager
{
    private static UIManager _instance;

    public static UIManager Instance => _instance ?? (_instance = new UIManager());

    private readonly Dictionary<UIPanelType, BasePanel> panels = new Dictionary<UIPanelType, BasePanel>();

    public BasePanel GetPanel(UIPanelType type)
    {
        // A kept panel that was destroyed is made again.
        if (!panels.TryGetValue(type, out var panel) || panel == null)
        {
            var canvas = GameObject.Find("Canvas").transform;
            var obj = Object.Instantiate(Resources.Load<GameObject>("UIPanel/" + type), canvas);
            panel = obj.GetComponent<BasePanel>();
            panels[type] = panel;
        }

        return panel;
    }

    public BasePanel PushPanel(UIPanelType type)
    {
        var panel = GetPanel(type);
        panel.OnEnter();
        return panel;
    }
}
