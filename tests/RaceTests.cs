/*
 * Loads the Racing scene, shortens or localises it, then checks the countdown timer, the place
 * table, the payout by finishing place, and how acceleration and obstacle touches change racers,
 * path animators and the timer.
 */
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    [Fact]
    public void R1_ARaceCountsDownAndPaysThePlayersPlace()
    {
        Load("Racing");
        RaceManager race = Get<RaceManager>("Race");
        // With raceTime 12, the timer reads 0:11 after 1 s, 0:08 after 4 s and 0:00 after 12.1 s.
        race.raceTime = 12;
        Play("tap Play", "wait 1");
        Assert.Equal("0:11", Text("Timer"));
        Assert.Equal("Player  1-st", Text("Place1"));
        Play("wait 3");
        Assert.Equal("0:08", Text("Timer"));

        Play("wait 8.1");
        Assert.Equal("0:00", Text("Timer"));
        int place = int.Parse(Text("Place"));
        // Rewards are indexed from zero, so place 1 reads playerRewards[0].
        int reward = race.playerRewards[place - 1];
        Assert.Equal(reward.ToString(), Text("Reward"));
        Play("tap RewardOk", "tap Pause");
        Assert.Null(Find("RewardWin"));
        Assert.Equal(reward.ToString(), Text("Coins"));
        Play("tap Menu");
        Assert.Equal(reward.ToString(), Text("Coins"));
    }

    [Fact]
    public void R1_ABoostedRacerMovesUpInTheChosenLanguage()
    {
        // The language is saved before the scene loads, so place labels use its ordinal suffix.
        PlayerPrefs.SetString("Language", "Русский");
        Load("Racing");
        Play("tap Play", "wait 1");
        Assert.Equal("Bot3  4-й", Text("Place4"));
        float distance = Get<Racer>("Mover").GetDistance();
        Play("touch Bot3 Acceleration", "wait 2");
        Assert.Equal("Bot3  2-й", Text("Place2"));
        // The Mover distance is expected to grow by 121/60 × 0.5 ≈ 1.008 across the two seconds,
        // within 0.01.
        Assert.Equal(distance + 121 / 60f * 0.5f, Get<Racer>("Mover").GetDistance(), 0.01f);

        Assert.Contains("Sound: Acceleration", Play("touch Player Acceleration"));
        // Player acceleration raises both path animators to speed 0.7, and after 2.1 s they return
        // to 0.5.
        Assert.Equal(0.7f, Get<Animator>("SpawnerPath").speed, 3);
        Assert.Equal(0.7f, Get<Animator>("PlayerPath").speed, 3);
        Play("wait 2.1");
        Assert.Equal(0.5f, Get<Animator>("SpawnerPath").speed, 3);
        Assert.Equal(0.5f, Get<Animator>("PlayerPath").speed, 3);

        float obstacle = Find("Obstacle").transform.eulerAngles.z;
        Play("touch Bot1 Obstacle", "wait 2");
        // C# % keeps the dividend's sign, so adding 180 before the second % folds the angle
        // difference into [0, 180). For example, -181 gives -1, then 179, which passes as aligned.
        float turned = ((obstacle - Find("Bot1").GetComponent<Moto>().pivot.eulerAngles.z) % 180 + 180) % 180;
        Assert.True(turned < 1 || turned > 179);

        Play("touch Player Obstacle");
        string timer = Get<RaceManager>("Race").timerText.text;
        Play("wait 2");
        // After the player hits an obstacle, bots stop and the timer text stays frozen.
        Assert.False(Find("Bot1").GetComponent<Moto>().start);
        Assert.Equal(timer, Get<RaceManager>("Race").timerText.text);
    }
}
