/*
 * Defines the tutorial command names and TutorFunc, a serializable pairing of one command with
 * string parameters, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum TutorCommands
{
    None, CursorInit, CursorSetObj, CursorTime, CursorPos, LoadScene, Ui, ResetPos, Move, Tap, TapRelease, HandParent, HandPos, CursorPosSize, Advertisement, Say
}

[System.Serializable]
public class TutorFunc
{
    public TutorCommands name;
    public string[] funcParams;

    public TutorFunc() { }
}
