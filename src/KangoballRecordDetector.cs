/*
 * Passes trigger entries and exits to Kangaball._K when it exists. The on flag lets only the first
 * entry through until an exit clears it, and Init or Off enables or disables the box collider and
 * resets that flag.
 */
using UnityEngine;


 
public class KangoballRecordDetector : MonoBehaviour
{
    public static KangoballRecordDetector _KRD;

    public bool on;

    void Awake()
    {
        _KRD = this;
    }

    void OnTriggerEnter(Collider col)
    {
        if (on) return;
        if (Kangaball._K)
            Kangaball._K.RecordDetectorEnter();
        on = true;
    }

    void  OnTriggerExit(Collider col)
    {
        if (Kangaball._K)
            Kangaball._K.RecordDetectorExit();
        on = false;
    }

    public void Init()
    {
        GetComponent<BoxCollider>().enabled = true;
        on = false;
    }

    public void Off()
    {
        GetComponent<BoxCollider>().enabled = false;
        on = false;
    }
}
