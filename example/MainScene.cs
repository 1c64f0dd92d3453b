using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of the main scene: makes the Canvas and the GameManager object with the
/// references the scene would set, then activates it, so that GameManager.Awake starts the game.
/// Also finds, presses and types by path below the Canvas, and prints the screen.
/// </summary>
public static class MainScene
{
    public static GameManager Load()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();

        var managerObject = new GameObject("GameManager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<GameManager>();
        manager.adEffect = managerObject.AddComponent<AdEffect>();
        manager.soundManager = managerObject.AddComponent<MMSoundManager>();
        manager.bgmAudio = managerObject.AddComponent<AudioSource>();
        var soundFeedbacks = managerObject.AddComponent<MMFeedbacks>();
        soundFeedbacks.Feedbacks.Add(managerObject.AddComponent<MMFeedbackSound>());
        typeof(GameManager).GetField("soundFeedbacks", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, soundFeedbacks);
        managerObject.AddComponent<BGMContinue>().bgm = manager.bgmAudio;
        manager.bgms = new List<AudioClip> { Resources.Load<AudioClip>("Audio/bgm0"), Resources.Load<AudioClip>("Audio/bgm1") };

        var spine = new GameObject("cat1");
        spine.AddComponent<SkeletonGraphic>();
        manager.gameData = ScriptableObject.CreateInstance<GameData>();
        manager.gameData.CatInfoes = new List<GameData.CatInfo>
        {
            new GameData.CatInfo(1, Resources.Load<Sprite>("Cat/sketch"), Resources.Load<Sprite>("Cat/left"),
                Resources.Load<Sprite>("Cat/right"), Resources.Load<Sprite>("Cat/bg"), Resources.Load<Sprite>("Cat/title"), spine)
        };

        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>
    /// A path below the Canvas; its first part is a panel named by its type, the rest a path below the
    /// panel or, where none stands there, the end of the first such path. Null when absent.
    /// </summary>
    public static Transform Find(string path)
    {
        var parts = path.Split(new[] { '/' }, 2);
        var canvas = GameObject.Find("Canvas").transform;
        var panel = canvas.FindStrict(parts[0] + "(Clone)") ?? canvas.FindStrict(parts[0]);
        if (panel == null || parts.Length == 1) return panel;
        return panel.FindStrict(parts[1]) ?? panel.GetComponentsInChildren<Transform>(true)
            .FirstOrDefault(item => EndsWith(item, parts[1].Split('/'), panel));
    }

    private static bool EndsWith(Transform item, string[] names, Transform panel)
    {
        for (var i = names.Length - 1; i >= 0; i--, item = item.parent)
            if (item == panel || item.name != names[i]) return false;
        return true;
    }

    /// <summary>Presses the button at the path; false when it is absent, hidden or disabled.</summary>
    public static bool Click(string path)
    {
        var target = Find(path);
        return target != null && target.TryGetComponent(out Button button) && button.Press();
    }

    /// <summary>Types into the input field at the path; false when there is none.</summary>
    public static bool Type(string path, string text)
    {
        var target = Find(path);
        if (target == null || !target.TryGetComponent(out InputField field)) return false;
        field.text = text;
        return true;
    }

    /// <summary>Each shown panel (active, alpha above 0) with its active texts and buttons.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (Transform panel in GameObject.Find("Canvas").transform)
        {
            if (!panel.gameObject.activeInHierarchy || panel.GetComponent<CanvasGroup>().alpha <= 0) continue;
            screen.AppendLine("== " + panel.name.Replace("(Clone)", "") + " ==");
            foreach (Transform child in panel) Print(child, child.name, screen);
        }
        return screen.ToString();
    }

    private static void Print(Transform item, string path, StringBuilder screen)
    {
        if (!item.gameObject.activeInHierarchy) return;
        if (item.TryGetComponent(out Button button) && button.enabled) screen.AppendLine("  [" + path + "]");
        if (item.TryGetComponent(out Text text) && text.enabled && text.text != "") screen.AppendLine("  " + path + ": " + text.text);
        foreach (Transform child in item) Print(child, path + "/" + child.name, screen);
    }
}
