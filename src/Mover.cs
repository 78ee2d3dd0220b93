/*
 * Slides a platform back and forth along local X between -range and +range, pausing sleep seconds
 * at each end; it starts on enable when autoStart is set, or when Setup is called.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mover : ObjectController
{
    public bool autoStart;
    [SerializeField] 
    private Transform tr;
    public float speed=2f;
    public float sleep = 2f;
    public float range = 2f;
    private float sleepTime = 0f;
    private Vector3 moverPos;
    public int side;
    private void Start()
    {

    }
    private void OnEnable()
    {
        if(autoStart)
        {
            moverPos = Vector3.zero;
            StartCoroutine(MovePlatform());
        }

    }
    public void Setup(float speed, float sleep, float range, int side)
    {
        // Speed is stored as positive; direction comes only from side.
        this.speed = Mathf.Abs(speed);
        this.sleep = sleep;
        this.range = range;
        this.side = side;
        moverPos = Vector3.zero;
        StartCoroutine(MovePlatform());
    }
    IEnumerator MovePlatform()
    {
        sleepTime = 0f;
        while (true)
        {
            // The pause counts down in seconds, while movement below advances per frame.
            if (sleepTime > 0) sleepTime -= Time.deltaTime;
            else
            {
                // Step is per frame: speed 2 with side 1 moves 0.2 units each frame.
                moverPos.x += speed * side / 10;

                // Overshoot is clamped back to the limit before reversing, so the platform never
                // stays past ±range.
                if (moverPos.x > range)
                {
                    side = -1;
                    sleepTime = sleep;
                    moverPos.x = range;
                }
                else if (moverPos.x < -range)
                {
                    side = 1;
                    sleepTime = sleep;
                    moverPos.x = -range;
                }
                tr.localPosition = moverPos;
            }

            yield return null;
        }
    }
}
