/*
 * Records a rigidbody's position and velocity a set number of physics steps after each collision,
 * stamped with the fixed-step count, and later writes those states back at the same step counts to
 * replay the path. StartRecord and StartPlay reset the counter, and Stop ends either phase and
 * returns the recorded list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackRb : MonoBehaviour {

    Rigidbody rb;

    bool collision;

    public enum PlayMode { STOP, RECORD, PLAY };
    public PlayMode mode = PlayMode.STOP;

    public List<RbState> rbStates = new List<RbState>();

    public int ticks;
    int frameCounter;

    public int ignoreFrame;
    public int afterFrame;
    int afterFrameCounter;
    bool ignoringCollision;

    public bool pos;
    public bool vel;

    int nextPlay;
    float delayTimer;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        ticks++;
        if (mode == PlayMode.PLAY)
        {

            // Requires a non-empty rbStates. A state is applied only on the exact tick it was
            // recorded at, which lines up because ticks restart from zero in both phases.
            if (ticks == rbStates[nextPlay].tick)
            {
                if (pos) rb.position = rbStates[nextPlay].pos;
                if (vel) rb.velocity = rbStates[nextPlay].vel;

                nextPlay++;
                if (nextPlay >= rbStates.Count)
                    Stop();
            }
        }
        else
        {
            // While recording, a collision waits out delayTimer, then afterFrame steps, then
            // ignoreFrame + 1 steps, and is saved on the step after that. Example: with no delay
            // left, afterFrame 2 and ignoreFrame 3 save the state on the seventh fixed step after
            // the hit.
            if (delayTimer > 0f)
            {
                delayTimer -= Time.fixedDeltaTime;
                return;
            }
            if (afterFrameCounter > 0)
            {
                afterFrameCounter--;
                return;
            }
            if (ignoringCollision)
            {
                frameCounter++;
                if (frameCounter > ignoreFrame)
                {
                    ignoringCollision = false;
                    frameCounter = 0;
                }
                return;
            }

            if (collision)
            {
                if (mode == PlayMode.RECORD)
                {
                    RbState rbst = new RbState();
                    rbst.pos = rb.position;
                    rbst.vel = rb.velocity;
                    rbst.tick = ticks;
                    rbStates.Add(rbst);
                }
                collision = false;
            }
        }
    }

    void OnCollisionEnter(Collision c)
    {
        // While ignoringCollision is set, new hits are ignored, so at most one state is pending at
        // a time.
        if (ignoringCollision) return;
        ignoringCollision = true;
        collision = true;
        afterFrameCounter = afterFrame;
        frameCounter = 0;
    }

    public void StartRecord(float delayTime)
    {
        mode = PlayMode.RECORD;
        rbStates = new List<RbState>();
        ticks = 0;
        delayTimer = delayTime;
        ignoringCollision = false;
        collision = false;
        enabled = true;
    }

    public void StartPlay()
    {
        // Nothing recorded is nothing to play, as in the overload below.
        if (rbStates.Count == 0) return;
        mode = PlayMode.PLAY;
        ticks = 0;
        nextPlay = 0;
        ignoringCollision = false;
        enabled = true;
    }

    public void StartPlay(List<RbState> RBStates)
    {
        // An empty list is ignored and leaves the mode unchanged.
        if (RBStates.Count == 0) return;
        rbStates = RBStates;
        mode = PlayMode.PLAY;
        ticks = 0;
        nextPlay = 0;
        ignoringCollision = false;
        enabled = true;
    }

    public List<RbState> Stop()
    {
        mode = PlayMode.STOP;
        enabled = false;
        ticks = 0;
        return rbStates;
    }
}
