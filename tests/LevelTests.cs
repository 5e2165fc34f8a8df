/*
 * Plays the game through GameTest's typed commands (tap, wait, touch, tilt, down, up, slide) and
 * checks scene objects, UI texts, sliders, animator speeds, saved prefs and printed lines. Each
 * test starts from a fresh save folder, so first scores are new bests and settings start at their
 * defaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Turns the 0 to 360 z angle into a signed one, e.g. 350 becomes -10 and 10 stays 10, so a
    /// small turn either way compares by sign.
    /// </summary>
    static float PlayerAngle()
    {
        float angle = Find("Player").transform.eulerAngles.z;
        return angle > 180 ? angle - 360 : angle;
    }

    [Fact]
    public void L1_ARunScoresSpawnsTurnsAndReturnsObjects()
    {
        Play("tap Classic", "tap Play", "wait 2");
        Assert.NotNull(Find("PlayCanvas"));
        int score = Number("ScoreFw");
        Assert.True(score > 0);
        Play("wait 1");
        Assert.True(Number("ScoreBk") > score);
        // A fresh save has no best score, so the player's max-score text is expected to track the
        // live score.
        Assert.Equal(Text("ScoreFw"), Get<PlayerController>("Player").maxScoreTextFw.text);

        int obstacles = All("Obstacle").Count;
        Assert.True(obstacles > 0);
        Play("touch Deactivator Obstacle");
        Assert.Equal(obstacles - 1, All("Obstacle").Count);

        Play("wait 6");
        Transform rotor = Find("Rotor").transform;
        float angle = rotor.eulerAngles.z;
        // Half a second apart, the rotor's z angle must differ, so by now the rotor keeps turning.
        Play("wait 0.5");
        Assert.NotEqual(angle, rotor.eulerAngles.z);
    }

    [Theory]
    [InlineData("Classic", new[] { 0, 1, 2, 1, 0, 1 })]
    [InlineData("Energy", new[] { 0, 1, 2, 0, 1, 2 })]
    public void L1_PatternsFollowTheLevelsOrder(string level, int[] order)
    {
        Load(level);
        SpawnObjects spawner = Get<SpawnObjects>("Spawner");
        // With no fuel use, the run is expected to last through all six checks.
        Get<PlayerController>("Player").fuelConsuption = 0;
        Play("tap Play", "wait 3");
        var seen = new List<int>();
        foreach (int _ in order)
        {
            seen.Add(spawner.currentVariant);
            // Engine.Log prints an exception's type name, which contains "Exception", so this
            // catches script exceptions during each six seconds.
            Assert.DoesNotContain("Exception", Play("wait 6"));
        }
        // Classic runs its patterns forward and back, 0, 1, 2, 1, 0, 1, while Energy cycles 0, 1,
        // 2.
        Assert.Equal(order, seen);
    }

    [Fact]
    public void L2_TiltAndTouchesTurnThePlayer()
    {
        Play("tap Classic", "tap Play", "tilt 0.5", "wait 0.2");
        float angle = PlayerAngle();
        // A tilt of 0.5 must turn the player to a negative angle; the opposite tilt must bring it
        // back up.
        Assert.True(angle < 0);
        Play("tilt -0.5", "wait 0.4");
        Assert.True(PlayerAngle() > angle);

        Play("tilt 0", "tap Pause", "tap Settings", "tap Control", "tap CloseSettings", "tap Play");
        angle = PlayerAngle();
        Play("down Left");
        Assert.True(PlayerAngle() > angle);
        angle = PlayerAngle();
        Play("down Right");
        // With Left still held, pressing Right must not turn the other way: the angle keeps rising
        // until Left is released.
        Assert.True(PlayerAngle() > angle);
        Play("up Left");
        angle = PlayerAngle();
        Play("down Right");
        Assert.True(PlayerAngle() < angle);
    }

    [Fact]
    public void L3_DeathStopsTheRunKeepsTheBestScoreAndPlayStartsAgain()
    {
        Play("tap Classic", "tap Play", "wait 1");
        Assert.Contains("Sound: Collision", Play("touch Player Obstacle"));
        Assert.Null(Find("PlayCanvas"));
        Assert.NotNull(Find("Death"));
        Assert.Empty(All("Obstacle"));
        int best = PlayerPrefs.GetInt("MaxScoreClassic");
        Assert.True(best > 0);
        Assert.Equal(best, Number("BestFw"));
        Play("wait 1.1");
        Assert.Null(Find("Death"));

        Load("Classic");
        Assert.Equal(best, Number("BestBk"));
        Play("tap Play");
        Assert.Equal(10, Number("ScoreFw"));
    }

    [Fact]
    public void L3_TheSeventhDeathShowsAnAd()
    {
        Play("tap Classic");
        // GameTest resets the ad counter, so deaths count from this test's first one; only the
        // seventh prints the ad line.
        for (int death = 1; death <= 7; death++)
        {
            string shown = Play("tap Play", "wait 0.5", "touch Player Obstacle");
            Assert.Equal(death == 7, shown.Contains("Ad shown: video"));
        }
    }

    [Fact]
    public void L4_FuelDrainsStarsRefillAndAnAdContinuesTheRun()
    {
        Play("tap Classic", "tap Play", "wait 2");
        Slider fuel = Get<Slider>("Fuel");
        float before = fuel.value;
        Play("wait 1");
        // Fuel is expected to drain by about 50 a second.
        Assert.InRange(before - fuel.value, 45, 55);

        Play("touch Player Star", "touch Player Star");
        Assert.Equal("2", Text("Stars"));
        Play("touch Player Cosmo-Filling");
        Assert.Equal("1", Text("Stars"));
        Assert.Contains("Sound: CosmoFilling", Play("wait 0.2"));
        Play("wait 0.3");
        Assert.Null(Find("Stars"));
        // Cosmo-Filling spends one star and, half a second later, fuel is within 40 of 1000 and
        // the star counter is gone.
        Assert.InRange(fuel.value, 960, 1000);

        Play("wait 21");
        // After 21 more seconds both path animators must have stopped.
        Assert.Equal(0, Get<Animator>("PlayerPath").speed);
        Assert.Equal(0, Get<Animator>("SpawnerPath").speed);
        Play("tap WatchAd");
        Assert.Null(Find("ShowAdsOrNo"));
        // Watching the ad closes the offer, refills fuel to about half of 1000 and restarts the
        // player's path at speed 0.6.
        Assert.InRange(fuel.value, 495, 500);
        Assert.Equal(0.6f, Get<Animator>("PlayerPath").speed);

        // After NoThanks, the menu must not open before 0.9 seconds but must by 1.1.
        Play("wait 11", "tap NoThanks", "wait 0.9");
        Assert.Null(Find("MenuCanvas"));
        Play("wait 0.2");
        Assert.NotNull(Find("MenuCanvas"));
    }

    [Fact]
    public void L4_WithNoAdReadyTheMenuOpensAfterTwoSeconds()
    {
        Play("tap Classic", "tap Play");
        // Turned off after Play, so when the run stops, no ad is offered and the menu opens within
        // two more seconds instead.
        Advertisement.isInitialized = false;
        Play("wait 21");
        Assert.Null(Find("ShowAdsOrNo"));
        Assert.Null(Find("MenuCanvas"));
        Play("wait 2");
        Assert.NotNull(Find("MenuCanvas"));
    }

    [Fact]
    public void L5_CoinsAndShooting()
    {
        Load("Energy");
        Play("tap Play", "wait 1.5");
        Assert.Contains("Sound: CoinsPickUp", Play("touch Player Money"));

        Play("wait 8", "touch Player Cosmo-War");
        Assert.Contains("Sound: Shooting", Play("tap Shot"));
        // After touching Cosmo-War, one Shot tap must fire exactly one bullet.
        Assert.Single(Engine.Active(), o => o.name == "Bullet");
        GameObject crystal = Find("Cosmo_Crystal");
        Vector3 where = crystal.transform.position;
        int money = All("Money").Count;
        Play("touch Bullet Cosmo_Crystal");
        Assert.False(crystal.activeInHierarchy);
        Assert.Equal(money + 1, All("Money").Count);
        // The crystal the bullet hits is deactivated and leaves one coin within 0.01 of its
        // position.
        Assert.Contains(All("Money"), m => Vector3.Distance(m.transform.position, where) < 0.01f);

        Play("wait 1", "tap Shot", "tap Shot");
        Assert.Equal(2, Engine.Active().Count(o => o.name == "Bullet"));
        Play("wait 1.1");
        Assert.Null(Find("Bullet"));
        var pool = (List<PoolMember>)typeof(PoolObjects).GetField("inactiveMembers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PoolObjects.Instance);
        // No pool member may sit in the inactive list twice after the bullets expire.
        Assert.Equal(pool.Count, pool.Distinct().Count());

        Play("touch Player Obstacle");
        Assert.Equal("1", Text("Coins"));
        Play("tap Menu");
        Assert.Equal("1", Text("Coins"));
    }

    [Fact]
    public void L6_SettingsInTheLevelAreSavedAndMenuGoesBack()
    {
        Play("tap Classic", "tap Settings");
        Assert.NotNull(Find("Tilt"));
        Assert.Equal(50, Get<Slider>("Sensitivity").value);
        // The fresh save starts with tilt control and sensitivity 50; the new choice is expected
        // to survive reloading the level.
        Play("tap Control", "slide Sensitivity 30");

        Load("Classic");
        Play("tap Settings");
        Assert.NotNull(Find("Touches"));
        Assert.Equal(30, Get<Slider>("Sensitivity").value);
        Play("tap CloseSettings", "tap Play");
        Assert.NotNull(Find("Left"));
        Play("tap Pause");
        Assert.Equal("0", Text("Coins"));
        Assert.Contains("Scene loaded: Game_Menu", Play("tap Menu"));
    }

    [Fact]
    public void L7_TheTunnelEasesToAListedColour()
    {
        Play("tap Classic");
        ColorizeGame tunnel = Get<ColorizeGame>("Tunnel");
        Color start = tunnel.material.color;
        Play("wait 14");
        // Near needs all four channels within the margin, so the colour must have moved by 0.05 in
        // at least one channel and ended within 0.01 of a listed colour.
        Assert.False(Near(tunnel.material.color, start, 0.05f));
        Assert.Contains(tunnel.colors, c => Near(tunnel.material.color, c, 0.01f));
    }
}
