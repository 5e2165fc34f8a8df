/*
 * Runs a timed race between Racer objects. StartGame resets the clock, sets each racer's distance
 * from the spawner's position and starts a one-second coroutine. That coroutine ranks the racers,
 * updates the board and counts down; at zero it stops the race and pays the player a reward based
 * on finishing place. A boost raises the spawner's animator speed for timeForSpeed seconds, after
 * which Update sets it back to the start speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RaceManager : MonoBehaviour
{
    private const float timeForSpeed = 2f;

    public int raceTime = 300;
    public Text timerText;
    public Transform spawner;
    private Animator spawnerAnimator;
    public PlayerController player;
    public UI_Controller controller;
    public Racer[] racers;
    public Text[] positions;
    public int[] playerRewards;
    public GameObject rewardWin;
    public Text playerPosText, moneyRewardText;

    private float addSpeed, startSpeed;
    private int timer;
    private float speedTimer;

    private void Awake()
    {
        spawnerAnimator = spawner.parent.GetComponent<Animator>();
        // The start speed is 0.5 and the boost speed 0.7; Racer reads both through the properties
        // below.
        spawnerAnimator.speed = 0.5f;
        startSpeed = spawnerAnimator.speed;
        addSpeed = startSpeed + 0.2f;
    }

    private void Update()
    {
        // Counts the boost down, and the frame it goes negative the speed snaps back. A value of
        // exactly 0, the state when no boost is running, leaves the speed alone.
        if(speedTimer > 0)
        {
            speedTimer -= Time.deltaTime;
        }
        else if(speedTimer < 0)
        {
            speedTimer = 0;
            spawnerAnimator.speed = startSpeed;
        }
    }
    public void StartGame()
    {
        timer = raceTime;

        InitDistances();
        StartCoroutine(Timer());

        foreach (Racer racer in racers)
        {
            racer.StartRace();
        }
    }

    public void StopGame()
    {
        timer = raceTime;

        StopAllCoroutines();
        spawnerAnimator.CrossFade(0, 0);

        foreach (Racer racer in racers)
        {
            racer.StopRace();
            racer.anim.CrossFade(0, 0);
        }
    }

    private IEnumerator Timer()
    {
        while(timer > 0)
        {
            // Racers are ranked before each wait, so the board shows the order at the start of
            // each second.
            UpdatePos();
            yield return new WaitForSeconds(1);

            timer--;

            #region Таймер
            // Example: timer 125 gives tInt 2 and tFloat about 2.083, so s rounds to 5 and the
            // text reads 2:05.
            int tInt = timer / 60;
            float tFloat = timer / 60f;
            int s = Mathf.RoundToInt((tFloat - tInt) * 60);

            if (s > 9)
            {
                timerText.text = tInt.ToString() + ":" + s.ToString();
            }
            else
            {
                timerText.text = tInt.ToString() + ":0" + s.ToString();
            }
            #endregion

            if (timer == 0)
            {
                ShowResults();
            }
        }
    }

    void ShowResults()
    {
        StopGame();
        controller.Stop();
        int pos = player.PlayerRacer.Pos;

        playerPosText.text = pos.ToString();
        // Pos starts at 1, so first place takes playerRewards[0]; the array needs an entry for
        // every place.
        moneyRewardText.text = playerRewards[pos - 1].ToString();

        player.AddMoney(playerRewards[pos - 1], true);//Начислить ↑ значение денег

        rewardWin.SetActive(true);
    }
    public void CloseRewardWin()
    {
        rewardWin.SetActive(false);
    }

    void UpdatePos()
    {
        // Selection sort by distance, largest first, so the racer furthest along ends at index 0
        // and gets position 1.
        for (int i = 0; i < racers.Length - 1; i++)
        {
            int m = i;
            for (int j = i + 1; j < racers.Length; j++)
            {
                if (racers[m].GetDistance() < racers[j].GetDistance())
                {
                    m = j;
                }
            }
            if (m != i)
            {
                Racer a = racers[m];
                racers[m] = racers[i];
                racers[i] = a;
            }
        }

        for (int i = 0; i < racers.Length; i++)
        {
            if(PlayerPrefs.GetString("Language") == "Русский")
            {
                positions[i].text = racers[i].racerName + "  " + (i + 1).ToString() + "-й";
            }
            else if (PlayerPrefs.GetString("Language") == "English")
            {
                positions[i].text = racers[i].racerName + "  " + (i + 1).ToString() + "-st";
            }
            // Each racer's Pos is written back here, and ShowResults reads it to find the player's
            // place.
            racers[i].Pos = i + 1;
        }
    }

    private void InitDistances()
    {
        foreach(Racer racer in racers)
        {
            racer.InitDistance(spawner.position);
        }
    }

    public void AddSpeed()
    {
        speedTimer = timeForSpeed;
        spawnerAnimator.speed = addSpeed;
    }

    public float StartSpeed
    {
        get { return startSpeed; }
    }

    public float Addspeed
    {
        get { return addSpeed; }
    }

    public float TimeForSpeed
    {
        get { return timeForSpeed; }
    }
}
