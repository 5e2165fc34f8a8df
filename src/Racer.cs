/*
 * Tracks one racer's progress for RaceManager. Distance starts as minus the gap to the spawner and
 * grows each frame by currentSpeed, which mirrors the animator speed. Bots get a random extra
 * speed of 0.03 to 0.08 over the start speed. A boost sets this racer to the boosted speed minus
 * that extra for the boost time, then restores its normal speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Racer : MonoBehaviour
{
    public RaceManager manager;
    public string racerName;
    public Animator anim;
    public bool isBot;

    private int pos;
    private float distance;
    private float currentSpeed;
    private float acceleration;

    private void Start()
    {
        StartRace();
    }

    public void StartRace()
    {
        if (isBot == true)
        {
            acceleration = Random.Range(0.03f, 0.08f);
        }
        anim.speed = manager.StartSpeed;
        currentSpeed = anim.speed;
    }

    public void StopRace()
    {
        anim.speed = manager.StartSpeed;
        currentSpeed = anim.speed;
    }

    public void InitDistance(Vector3 spawnerPos)
    {
        // Negative, so a racer placed further from the spawner starts further behind in the
        // ranking.
        distance = -Vector3.Distance(spawnerPos, transform.position);

        if (isBot == true)
        {
            anim.speed = manager.StartSpeed + acceleration;
            currentSpeed = anim.speed;
        }
    }

    private void Update()
    {
        distance += Time.deltaTime * currentSpeed;
    }

    public float GetDistance()
    {
        return distance;
    }

    public int Pos
    {
        get { return pos; }
        set { pos = value; }
    }

    public float Speed
    {
        get { return anim.speed; }
        set { anim.speed = value; }
    }

    public void AddSpeedToRacer()
    {
        // Stopping a boost that is already running lets the new one restart its full timer.
        StopAllCoroutines();
        manager.AddSpeed();

        StartCoroutine(AddSpeed());
    }

    IEnumerator AddSpeed()
    {
        anim.speed = manager.Addspeed - acceleration;
        currentSpeed = anim.speed;
        yield return new WaitForSeconds(manager.TimeForSpeed);

        if (isBot == true)
        {
            anim.speed = manager.StartSpeed + acceleration;
        }
        else
        {
            anim.speed = manager.StartSpeed;
        }
        currentSpeed = anim.speed;
    }
}
