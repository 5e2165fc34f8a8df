/*
 * Drives the main menu with scripted input steps passed to Play, then checks on-screen text,
 * component state, saved preferences and the event strings Play returns. Several tests call
 * Program.Start a second time and then read coins and settings back, so what they assert there is
 * what persists between launches. Timed "wait" steps advance game time, so the popup countdown,
 * the ad cooldown and the colour cycling can be checked without real delays.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void M1_FirstLaunchSetsKeysAndSettingsComeBackAfterRestart()
    {
        // A first launch must already have written the sound flag and each mode's best-score key.
        foreach (string key in new[] { "Sounds", "MaxScoreClassic", "MaxScoreEnergy", "MaxScoreAccuracy", "MaxScoreRacing" })
        {
            Assert.True(PlayerPrefs.HasKey(key), key);
        }
        Assert.Equal("0", Text("Coins"));

        Play("tap Settings");
        Assert.NotNull(Find("Tilt"));
        // Switching control mode replaces the Tilt option with Touches, and the slider step sets
        // sensitivity to 80.
        Play("tap Control", "slide Sensitivity 80");
        Assert.Null(Find("Tilt"));
        Assert.NotNull(Find("Touches"));

        Program.Start();
        Play("tap Settings");
        Assert.NotNull(Find("Touches"));
        // After the relaunch, both the control mode and the exact slider value of 80 must come
        // back.
        Assert.Equal(80, Get<Slider>("Sensitivity").value);
    }

    [Fact]
    public void M2_SoundOffDimsIconsAndSilencesClicks()
    {
        Play("tap Settings", "tap Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sounds"));
        // With sound off, both speaker icons are dimmed to alpha 0.2, and reopening settings logs
        // no click sound.
        Assert.Equal(0.2f, Get<Image>("SoundL").color.a);
        Assert.Equal(0.2f, Get<Image>("SoundR").color.a);
        Assert.DoesNotContain("ButtonClick", Play("tap CloseSettings", "tap Settings"));

        Play("tap Sound");
        Assert.Equal(1, Get<Image>("SoundL").color.a);
        Assert.Equal(1, Get<Image>("SoundR").color.a);
        Assert.Contains("Sound: ButtonClick", Play("tap CloseSettings"));
    }

    [Fact]
    public void M3_LanguageFollowsTheDeviceThenTheChoice()
    {
        // The device culture is set before a fresh save folder is created, so no saved language
        // exists yet and the labels follow the culture.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        NewSaveFolder();
        Program.Start();
        Play("tap Settings");
        Assert.Equal("Классика", Text("Classic"));
        Assert.Equal("Наклон", Text("Tilt"));
        // The language that is not selected is drawn at half alpha.
        Assert.Equal(0.5f, Get<Text>("English").color.a);

        Play("tap English");
        Assert.Equal("Classic", Text("Classic"));
        Assert.Equal("Tilt", Text("Tilt"));
        Assert.Equal(0.5f, Get<Text>("Russian").color.a);
        Assert.Equal(1, Get<Text>("English").color.a);

        // After the relaunch, the explicit choice wins over the device culture.
        Program.Start();
        Assert.Equal("Settings", Text("Settings"));
    }

    [Fact]
    public void M4_TooFewCoinsShowsThePopupCountingDownThenClosing()
    {
        Play("tap Energy");
        // LeftCount shows 4, and RightCount drops by one each second to 0. One more second starts
        // the closing animation, and 0.5 s later the popup is gone. No level name appears because
        // nothing was bought.
        Assert.Equal("4", Text("LeftCount"));
        foreach (string count in new[] { "3", "2", "1", "0" })
        {
            Play("wait 1");
            Assert.Equal(count, Text("RightCount"));
        }
        Play("wait 1");
        Assert.Equal("CloseNotEnoughMoney", Get<Animator>("NotEnoughMoney").state);
        Play("wait 0.5");
        Assert.Null(Find("NotEnoughMoney"));
        Assert.Null(Find("Name"));
    }

    [Fact]
    public void M4_BuyingALevelTakesItsPriceAndTheNextTapLoadsIt()
    {
        // One ad reward is collected before tapping Energy, which then shows the level's name and
        // price and leaves Coins at 0.
        Play("tap Ads", "tap AdsOk", "tap Energy");
        Assert.Equal("0", Text("Coins"));
        Assert.Equal("Energy", Text("Name"));
        Assert.Equal("50", Text("Price"));

        Program.Start();
        Assert.Equal("0", Text("Coins"));
        Assert.Equal("Energy", Text("Name"));
        // Once the level is owned and has survived a relaunch, tapping it loads the scene instead
        // of buying it.
        Assert.Contains("Scene loaded: Energy", Play("tap Energy"));
    }

    [Fact]
    public void M5_AnAdPays25ThenWaitsFiveMinutes()
    {
        Assert.Contains("Ad shown: rewardedVideo", Play("tap Ads"));
        Assert.Equal("25", Text("Coins"));
        Assert.NotNull(Find("AdsSuccess"));
        Play("tap AdsOk");
        Assert.Null(Find("AdsSuccess"));

        // A second tap inside the cooldown shows no ad and pays nothing. After 300 s (five
        // minutes) the next tap pays again, so 25 becomes 50.
        Assert.DoesNotContain("Ad shown", Play("tap Ads"));
        Assert.Equal("25", Text("Coins"));
        Play("wait 300", "tap Ads");
        Assert.Equal("50", Text("Coins"));
    }

    [Fact]
    public void M6_ButtonsTakeTheSchemeAndShowPressColours()
    {
        Scheme[] schemes = Get<MenuColorSheme>("Menu").schemes;
        Play("wait 4");
        Image border = Get<Image>("Border");
        // After 4 s, the border colour must match exactly one scheme's start colour within 0.1, or
        // Single throws.
        Scheme scheme = schemes.Single(s => Near(border.color, s.borderColorStart, 0.1f));

        Play("down Classic");
        Assert.True(Near(border.color, scheme.borderColorPress, 0.05f));
        Play("up Classic");
        Assert.True(Near(border.color, scheme.borderColorStart, 0.1f));

        // Select is lazy, so each "wait 5" runs only when Distinct enumerates. That gives 12
        // samples over 60 s, and more than one distinct scheme proves the colours cycle.
        var seen = Enumerable.Range(0, 12).Select(i => { Play("wait 5"); return schemes.Single(s => Near(border.color, s.borderColorStart, 0.1f)); });
        Assert.True(seen.Distinct().Count() > 1);
    }

    [Fact]
    public void M7_LearnRateExitAndClassic()
    {
        Play("tap Learn");
        Assert.NotNull(Find("LearnWin"));
        Play("tap CloseLearn");
        Assert.Null(Find("LearnWin"));
        // Tapping Rate is expected to log an opened store-page link.
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", Play("tap Rate"));
        Play("tap Exit");
        Assert.True(Application.hasQuit);
        Assert.Contains("Scene loaded: Classic", Play("tap Classic"));
    }

    [Fact]
    public void ACoinChangeAndASettingsChangeInOneMenuBothStay()
    {
        // Coins and settings are both changed in one menu session. After the relaunch, each change
        // must survive without the other overwriting it.
        Play("tap Settings", "tap Control", "tap CloseSettings", "tap Ads", "tap AdsOk", "tap Settings", "slide Sensitivity 70");

        Program.Start();
        Play("tap Settings");
        Assert.Equal("25", Text("Coins"));
        Assert.NotNull(Find("Touches"));
        Assert.Equal(70, Get<Slider>("Sensitivity").value);
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer)]
    [InlineData(RuntimePlatform.WindowsPlayer)]
    public void TheMenuAndTheLevelsShareTheirSaveOnEveryPlatform(RuntimePlatform platform)
    {
        // The platform is set before Start, and the same play-through must save identically on
        // each platform.
        Application.platform = platform;
        Program.Start();
        // Touching an obstacle ends the Classic run, which must store a best score and keep the
        // earlier coins.
        Play("tap Ads", "tap AdsOk", "tap Settings", "tap Control", "tap CloseSettings", "tap Classic", "tap Play", "wait 1", "touch Player Obstacle");
        Assert.Equal("25", Text("Coins"));
        Assert.True(PlayerPrefs.GetInt("MaxScoreClassic") > 0);

        Program.Start();
        Play("tap Settings");
        Assert.Equal("25", Text("Coins"));
        Assert.NotNull(Find("Touches"));
    }
}
