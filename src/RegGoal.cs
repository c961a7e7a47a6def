/*
 * Reports every trigger entry to Kangaball._K.RegGoal with this goal's regOrder.
 */
using UnityEngine;

public class RegGoal : MonoBehaviour {

    public int regOrder;

    void OnTriggerEnter(Collider col)
    {
        Kangaball._K.RegGoal(regOrder);
    }
}
