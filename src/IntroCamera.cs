/*
 * Turns the intro camera toward one of three preset Euler rotations. SetRot cancels any running
 * turn, picks the preset and starts RotCam. RotCam disables the follow component, eases a blend
 * factor from 0 toward 1 with SmoothDamp and slerps camT from its starting rotation. It re-enables
 * following once the camera is within 0.1 degrees of the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Cameras;


public class IntroCamera : MonoBehaviour {
    public static IntroCamera _IC;
    private Vector3 startPos;
    private Quaternion startRot;

    public Transform camT;
    public float timeMove = 3f;
    public float timeRot = 5f;
    private Vector3 initRot = new Vector3(0f, 56, 0f);
    private Vector3 leftRot = new Vector3(0, 30f, 0);
    private Vector3 rightRot = new Vector3(0f, 14f, 6.97f);

    public enum IntroCamRotType { RIGHT, LEFT, FORWARD, }

    // Use this for initialization
    void Awake() {
        _IC = this;
    }

    void Start() {
    }


    public void SetRot(IntroCamRotType rotType, float time) {
        // A new call replaces an unfinished turn; the follower stays disabled until the new turn
        // ends.
        StopAllCoroutines();
        var target = Vector3.zero;
        switch (rotType) {
            case IntroCamRotType.FORWARD:
                target = initRot;
                break;
            case IntroCamRotType.LEFT:
                target = leftRot;
                break;
            case IntroCamRotType.RIGHT:
                target = rightRot;
                break;
        }

        StartCoroutine(RotCam(target, time));
    }

    private IEnumerator RotCam(Vector3 target, float time) {
        var follow = GetComponent<AbstractTargetFollower>();
        follow.enabled = false;

        var start = camT.rotation;
        var end = Quaternion.Euler(target);
        var t = 0f;
        var vel = 0f;

        while (Quaternion.Angle(camT.rotation, end) > 0.1f) {
            // Here time is SmoothDamp's smoothing time, not an exact duration. Because t only
            // approaches 1, the loop ends on the 0.1-degree angle test.
            t = Mathf.SmoothDamp(t, 1, ref vel, time);
            camT.rotation = Quaternion.Slerp(start, end, t);
            yield return null;
        }

        follow.enabled = true;

    }
}
