/*
 * Serializable snapshot of a position, a velocity and their tick.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class RbState
{
    public Vector3 pos;
    public Vector3 vel;
    public int tick;

    public RbState() { }
}
