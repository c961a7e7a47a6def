/*
 * Records an object's position, rotation and optionally its rigidbody velocity at steps of about
 * the given interval, then replays such a recording onto a ghost object by interpolating between samples.
 * StartRecord and StartPlay reset state and call Init, which enables the component. Update then
 * samples or plays until StopRecord, or reaching the last sample, calls SetStop, which disables
 * it. A TrackingObj carries one recording between the two phases, and its lists are shared by
 * reference with this component.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class TrackingObj
{
    public float timeInterval;
    public bool onlyPhysicsCorrect;

    public List<Vector3> pos = new List<Vector3>();
    public List<Quaternion> rot = new List<Quaternion>();
    /// <summary>
    /// Holds the recording timer's value at each sample, in ascending order; index i matches
    /// pos[i], rot[i] and vel[i] when those channels were recorded.
    /// </summary>
    public List<float> timeStep = new List<float>();
    public List<Vector3> vel = new List<Vector3>();
}

public class TrackObj : MonoBehaviour {

    public static TrackObj _TO;

    float timeSec = 0.1f;

    public enum Mode { NONE, RECORD, PLAY, STOP };
    public Mode mode = Mode.NONE;

    public Transform targetObj;
    public Rigidbody targetRb;

    public Transform ghostObj;
    public Rigidbody ghostRb;

    List<Vector3> pos = new List<Vector3>();
    List<Quaternion> rot = new List<Quaternion>();
    List<Vector3> vel = new List<Vector3>();
    List<float> timeStep = new List<float>();

    List<Vector3> savedPos = new List<Vector3>();
    List<Quaternion> savedRot = new List<Quaternion>();
    List<Vector3> savedVel = new List<Vector3>();
    List<float> savedTimeStep = new List<float>();

    public bool recPosition = true;
    public bool recRotation = true;
    public bool play;
    public int tick;
    float t;
    float timer;
    float sec;
    float ts;

    float interval;
    float nextTime;
    float lerpTimer;

    public bool onlyPhysics = false;

    void Awake()
    {
        _TO = this;
        mode = Mode.NONE;
        enabled = false;
    }

    /// <summary>
    /// Allocates new lists instead of clearing the old ones, so a TrackingObj returned earlier by
    /// StopRecord keeps its data.
    /// </summary>
    void ResetAll()
    {
        pos = new List<Vector3>();
        rot = new List<Quaternion>();
        vel = new List<Vector3>();
        timeStep = new List<float>();

        savedPos = new List<Vector3>();
        savedRot = new List<Quaternion>();
        savedTimeStep = new List<float>();
    }

    public void StartRecord(Transform obj, bool trackPosition, bool trackRotation, float timeInterval, bool onlyPhysicsCorrect)
    {
        ResetAll();

        // Velocity is recorded only in physics mode, so the rigidbody is fetched only then.
        if (onlyPhysicsCorrect)
        {
            targetRb = obj.GetComponent<Rigidbody>();
        }
        targetObj = obj;

        interval = timeInterval;
        recPosition = trackPosition;
        recRotation = trackRotation;
        onlyPhysics = onlyPhysicsCorrect;

        Init(Mode.RECORD);
    }

    public TrackingObj StopRecord()
    {
        // Hands over the live lists without copying them; the next StartRecord or StartPlay
        // replaces them, so the returned object is not written to again.
        TrackingObj tobj = new TrackingObj();
        tobj.pos = pos;
        tobj.rot = rot;
        tobj.timeStep = timeStep;
        tobj.timeInterval = interval;
        tobj.vel = vel;
        tobj.onlyPhysicsCorrect = onlyPhysics;

        SetStop();

        return tobj;
    }

    public void StartPlay(Transform obj, TrackingObj savedTrack, bool playPosition, bool playRotation)
    {
        ResetAll();

        ghostObj = obj;
        // Physics playback drives the ghost's rigidbody position and velocity, and does not apply
        // rotation.
        if (savedTrack.onlyPhysicsCorrect)
        {
            ghostRb = obj.GetComponent<Rigidbody>();
        }
        onlyPhysics = savedTrack.onlyPhysicsCorrect;

        interval = savedTrack.timeInterval;

        savedPos = savedTrack.pos;
        savedRot = savedTrack.rot;
        savedVel = savedTrack.vel;
        savedTimeStep = savedTrack.timeStep;

        recPosition = playPosition;
        recRotation = playRotation;

        Init(Mode.PLAY);
    }

    void Init(Mode m)
    {
        mode = m;

        tick = 0;
        sec = 0;

        timer = 0f;
        lerpTimer = 0f;

        switch(mode)
        {
            case Mode.NONE:
                enabled = false;
                play = false;
                break;
            case Mode.PLAY:
                // Playback needs at least two samples; the first switch to a new segment happens
                // when timer reaches the second sample time.
                nextTime = savedTimeStep[1];
                play = true;
                enabled = true;
                break;
            case Mode.RECORD:
                ResetAll();
                play = false;
                enabled = true;
                break;
        }
        
    }

    void Update()
    {
        timer += Time.deltaTime;
        ts += Time.deltaTime;


        // While recording, a sample is taken each time more than the interval has built up, and
        // the leftover time is dropped, so samples land slightly more than the interval apart.
        if (mode == Mode.RECORD && ts > interval)
        {
            timeStep.Add(timer);

            if (recPosition) pos.Add(targetObj.position);
            if (recRotation) rot.Add(targetObj.rotation);
            if (onlyPhysics) vel.Add(targetRb.velocity);
            ts = 0;
        }

        if (play)
        {
            lerpTimer += Time.deltaTime / interval;

            // When timer passes the current segment's end, tick moves forward past sample times
            // already behind timer. Reaching the last sample ends playback, because interpolation
            // reads tick + 1.
            if (timer >= nextTime)
            {
                bool ok = false;
                while (!ok)
                {
                    if (tick >= savedTimeStep.Count - 1)
                    {
                        SetStop();
                        return;
                    }
                    if (timer >= savedTimeStep[tick + 1])
                    { 
                        tick++;
                    }
                    else ok = true;
                }

                if (tick >= savedTimeStep.Count-1)
                {
                    SetStop();
                    return;
                }
                // Segment length is the real gap between the two samples, so uneven sampling still
                // plays back at the recorded speed.
                interval = savedTimeStep[tick + 1] - savedTimeStep[tick];
                nextTime = savedTimeStep[tick + 1];
                lerpTimer = 0f;
            }

            if (!onlyPhysics)
            {
                // Example: samples at 0.3 s and 0.4 s with timer at 0.35 give (0.35 - 0.3) / 0.1 =
                // 0.5, which is halfway. Lerp clamps the fraction to 0..1, so before the first
                // sample time the ghost holds at sample 0.
                if (recPosition)
                    ghostObj.position = Vector3.Lerp(savedPos[tick], savedPos[tick + 1], (timer - savedTimeStep[tick]) / interval);
                
                if (recRotation)
                    ghostObj.rotation = Quaternion.Lerp(savedRot[tick], savedRot[tick + 1], (timer - savedTimeStep[tick]) / interval);
            }
            else
            {
                ghostRb.position = Vector3.Lerp(savedPos[tick], savedPos[tick + 1], (timer - savedTimeStep[tick]) / interval);
                ghostRb.velocity = Vector3.Lerp(savedVel[tick], savedVel[tick + 1], (timer - savedTimeStep[tick]) / interval);
            }

        }
    }

    public void SetStop()
    {
        mode = Mode.STOP;
        enabled = false;
    }
    
}
