/*
 * Rotates a transform about its local up axis while the player moves horizontally, turning by
 * velocity times farFactor degrees per second.
 */
using UnityEngine;

public class FarRotate : MonoBehaviour {
    public Transform mT;
    float speed = 1f;
    public float farFactor = 0.1f;
    public bool dependPlayerSpeed = true;


    void Awake() {
        if (!mT) mT = (Transform)GetComponent(typeof(Transform));
    }


    void Update() {
        if (KangooControl._KC == null) return;
        if (KangooControl._KC.rb.velocity.x == 0) return;
        // With dependPlayerSpeed off, speed keeps its initial value of 1.
        if (dependPlayerSpeed) speed = KangooControl._KC.rb.velocity.x;
        mT.Rotate(Vector3.up, speed * Time.deltaTime * farFactor);
    }
}
