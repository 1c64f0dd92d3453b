using MoreMountains.Tools;
using UnityEngine;
using Xunit;

public class SettingsAndHelpTests : GameTest
{
    /// <summary>
    /// The SFX volume is private to the sound manager, so it is read by reflection.
    /// </summary>
    private static float SfxVolume(GameManager manager) => Field<float>(manager.soundManager, "sfxVolume");

    [Fact]
    public void SoundAndMusicSwitchesAreSavedAppliedAndKeptForTheNextStart()
    {
        var manager = Start();
        Click("GamePanel/settingBtn");
        Assert.True(Shown("SettingPanel/audioOpen"));
        Assert.False(Shown("SettingPanel/audioClose"));

        // Each button shows the current state, so clicking the "open" ones turns sound and music
        // off.
        Click("SettingPanel/audioOpen");
        Click("SettingPanel/BGMOpen");
        Assert.Equal(0, SfxVolume(manager));
        Assert.Equal(0, manager.bgmAudio.volume);
        Click("SettingPanel/close");
        Click("GamePanel/settingBtn");
        Assert.True(Shown("SettingPanel/audioClose"));
        Assert.True(Shown("SettingPanel/BGMClose"));
        // Clearing the loop and starting again acts as a restart; both switches must come back
        // from storage.
        PlayerLoop.Clear();

        manager = Start();
        Assert.Equal(0, SfxVolume(manager));
        Assert.Equal(0, manager.bgmAudio.volume);
        Click("GamePanel/settingBtn");
        Click("SettingPanel/audioClose");
        Click("SettingPanel/BGMClose");
        // Switching back on restores full volume and saves 1 under each key.
        Assert.Equal(1, SfxVolume(manager));
        Assert.Equal(1, manager.bgmAudio.volume);
        Assert.Equal(1, manager.GetIntData(manager.keyAudioOpen));
        Assert.Equal(1, manager.GetIntData(manager.keyBGMOpen));
    }

    [Fact]
    public void HelpOpensOnPageOneAndTurnsPages()
    {
        Start();
        Click("GamePanel/infoBtn");
        Assert.True(Shown("InfoPanel/content1"));
        Assert.False(Shown("InfoPanel/content2"));

        Click("InfoPanel/rightPageBtn");
        Assert.Equal("2/2", Text("InfoPanel/pageTxt"));
        Assert.True(Shown("InfoPanel/content2"));
        Assert.False(Shown("InfoPanel/content1"));
        Click("InfoPanel/leftPageBtn");
        Assert.Equal("1/2", Text("InfoPanel/pageTxt"));
        Assert.True(Shown("InfoPanel/content1"));
    }

    [Fact]
    public void TipsShowTheTextUntilClosed()
    {
        var manager = Start();
        manager.ShowTips("提示");
        Assert.Equal("提示", Text("TipsPanel/text"));
        Assert.Contains("== TipsPanel ==", MainScene.Screen());

        Click("TipsPanel/closeBtn");

        Assert.DoesNotContain("== TipsPanel ==", MainScene.Screen());
    }

    [Fact]
    public void FloatingMovesToTheOffsetAndBack()
    {
        var floating = new GameObject("floating").AddComponent<Floating>();
        floating.MoveDirect = new Vector3(10, 0, 0);
        floating.mSingleTime = 1;

        // At 0.5 s it is halfway out: x = 10 * 0.5 = 5.
        PlayerLoop.Run(0.5f, 0.25f);
        Assert.Equal(5, floating.transform.localPosition.x, 3);
        // At 1.5 s it reached 10 at 1.0 and is halfway back: x = 5.
        PlayerLoop.Run(1, 0.25f);
        Assert.Equal(5, floating.transform.localPosition.x, 3);
        // At 1.75 s it is three quarters back: x = 2.5.
        PlayerLoop.Run(0.25f, 0.25f);
        Assert.Equal(2.5f, floating.transform.localPosition.x, 3);
    }
}
