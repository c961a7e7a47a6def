/*
 * Serializable record of one Kangaball message: type, timestamp, sender, ball record and key, plus
 * screen size, ball coordinates and a challenge bet. All three have non-null defaults.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class KangaballMessage
{
    public KangaballMessageType type;
    public string timeStamp;
    public string sender;
    public string ballRecord;

    public string key;

    public Vector2 screenSize = Vector2.zero;
    public List<Vector3> ballsCoords = new List<Vector3>();

    public KangaballChallenge.ChallengeBet challengeBet = new KangaballChallenge.ChallengeBet();
}
