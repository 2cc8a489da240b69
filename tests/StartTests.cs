// Launch, sound, how to play, support, exit and the level chooser.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// AndroidActivity.current keeps its counters across Game.Start, so ad checks compare with values
/// read first.
/// </summary>
public class StartTests
{
    [Fact]
    public void LaunchShowsTheSpotAdUnlessAdsArePaidOff()
    {
        AndroidActivity ad = AndroidActivity.current;
        int shown = ad.spotAdsShown;
        Game.Start();
        // A normal launch shows one spot ad and sets stopAdState to -1.
        Assert.Equal(shown + 1, ad.spotAdsShown);
        Assert.Equal(-1, ad.stopAdState);
        Assert.Equal("Start_Scene", Application.loadedLevelName);

        ad.stopAdState = 0;
        Game.Start(("isDeleteAd", "Yes"));
        // With isDeleteAd, launch shows no spot ad and leaves stopAdState at the 0 set above.
        Assert.Equal(shown + 1, ad.spotAdsShown);
        Assert.Equal(0, ad.stopAdState);
        Assert.Equal("Start_Scene", Application.loadedLevelName);
    }

    [Fact]
    public void SoundTogglesStopTheMusicAndTheStoneSound()
    {
        Game.Start();
        GameObject music = GameObject.Find("prefab_BGM(Clone)");
        AudioSource bgm = music.transform.FindChild("AS_BGM").GetComponent<AudioSource>();
        Game.Do("click BGM");
        Assert.False(bgm.isPlaying);
        Game.Do("click BGM");
        Assert.True(bgm.isPlaying);

        // With effects off, the stone at 4 is still placed but its sound does not play.
        Game.Do("click SoundEffect", "click Go", "click 1", "drop 4");
        Assert.Equal("X", Game.Board().Substring(4, 1));
        Assert.False(GameObject.Find("AS_PutChess").GetComponent<AudioSource>().isPlaying);
        // The music object survives the scene changes as the same instance.
        Assert.Same(music, SceneManager.GetRootGameObjects().Single(go => go.name == "prefab_BGM(Clone)"));

        // Game.Start turns sound back on, so the stone sound plays again.
        Game.Start();
        Game.Do("click Go", "click 1", "drop 4");
        Assert.True(GameObject.Find("AS_PutChess").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void HowToPlayClosesByItsButtonOrTheBackKey()
    {
        Game.Start();
        Game.Do("click How");
        // The panel opens under Canvas; Close and Escape both remove it without quitting.
        Assert.Equal("Canvas", GameObject.Find("prefab_HowToPlay(Clone)").transform.parent.gameObject.name);
        Game.Do("click Close");
        Assert.False(Game.Has("prefab_HowToPlay(Clone)"));
        Game.Do("click How", "key Escape");
        Assert.False(Game.Has("prefab_HowToPlay(Clone)"));
        Assert.False(Application.quitting);
    }

    [Fact]
    public void SupportTurnsAdsOffOnlyWhenTheOrderIsPaid()
    {
        Game.Start();
        Game.Do("click Support", "click Support");
        Button support = GameObject.Find("prefab_Support(Clone)").transform.FindChild("Support").GetComponent<Button>();
        // The dialog's Support button ends disabled and a 32-digit hex order id is stored.
        Assert.False(support.interactable);
        string order = PlayerPrefs.GetString("orderId");
        Assert.Matches("^[0-9a-f]{32}$", order);
        Game.Do("wait 1");
        // An unpaid order leaves isDeleteAd unset after a second.
        Assert.False(PlayerPrefs.HasKey("isDeleteAd"));

        AndroidActivity.current.MarkPaid(order);
        Game.Do("wait 0.1");
        // Once paid, isDeleteAd becomes Yes within 0.1 seconds; the button, forced off, must stay
        // off.
        Assert.Equal("Yes", PlayerPrefs.GetString("isDeleteAd"));
        support.interactable = false;
        Game.Do("wait 0.5");
        Assert.False(support.interactable);
        Game.Do("click Close");
        Assert.False(Game.Has("prefab_Support(Clone)"));
    }

    [Fact]
    public void ExitOrTheBackKeyQuits()
    {
        Game.Start();
        Game.Do("click Exit");
        Assert.True(Application.quitting);
        Game.Start();
        Game.Do("key Escape");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void LevelChooserOpensTheLevelsBelowUnlockAndGatesTheCustomLevels()
    {
        Game.Start();
        Game.Do("click Go");
        // Entering the chooser with no Unlock saves 1 and marks level 1 as the one being unlocked.
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock"));
        Assert.Contains("button prefab_UnLocking(Clone) \"1\"", Host.Show());

        Game.Start(("Unlock", 3));
        Game.Do("click Go");
        string screen = Host.Show();
        Assert.Contains("button prefab_UnLock(Clone) \"2\"", screen);
        Assert.Contains("button prefab_UnLocking(Clone) \"3\"", screen);
        Assert.Contains("button prefab_Lock(Clone) \"50\"", screen);
        // With Unlock 3, levels 4 to 50 are locked, 47 buttons, and clicking 4 leaves the chooser
        // open.
        Assert.Equal(47, Regex.Matches(screen, "prefab_Lock").Count);
        Game.Do("click 4");
        Assert.Equal("Level_Choose_Scene", Application.loadedLevelName);

        Game.Do("click Switch");
        // Below 51 the custom-level switch only shows a tip, gone after a second.
        Assert.Equal("全部通关解锁自制关卡", Game.Text("Text_Tips"));
        Game.Do("wait 1");
        Assert.False(Game.Has("prefab_TipText(Clone)"));
        Game.Do("click Back");
        Assert.Equal("Start_Scene", Application.loadedLevelName);
        Game.Do("click Go", "key Escape");
        Assert.Equal("Start_Scene", Application.loadedLevelName);

        // Set without a restart, Unlock 51 is read when the chooser opens again and lets Switch
        // reach the custom levels.
        PlayerPrefs.SetInt("Unlock", 51);
        Game.Do("click Go", "click Switch");
        Assert.Equal("Customize_Level_Scene", Application.loadedLevelName);
    }
}
