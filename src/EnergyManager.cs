/*
 * Declares only a static slot for an EnergyManager instance, unassigned here.
 */
using UnityEngine;

public class EnergyManager : MonoBehaviour {
    public static EnergyManager _EM;
}
