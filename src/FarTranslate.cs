/*
 * Slides a transform along world x at the player's horizontal velocity times farFactor, until
 * SetCameraDepence switches it for good to following the main camera.
 */
using UnityEngine;

public class FarTranslate : MonoBehaviour {
    public Transform mT;
    float speed;
    public float farFactor = 0.1f;
    bool cameraDepended = false;
    Transform cam;
    Vector3 camOffset;

    void Awake() {
        if (!mT) mT = (Transform)GetComponent(typeof(Transform));
    }


    void Update() {

        if (cameraDepended) {
            mT.transform.position = cam.position - camOffset;
            return;
        }

        if (KangooControl._KC == null) return;
        speed = KangooControl._KC.rb.velocity.x;
        // For example, velocity 8 and farFactor 0.1 give 0.8 units per second.
        mT.transform.position += Vector3.right * speed * Time.deltaTime * farFactor;
    }

   public void SetCameraDepence() {
        cam = Camera.main.transform;
        // The offset is captured once, so the object keeps its current distance from the camera.
        camOffset = cam.position - mT.position;
        cameraDepended = true;
    }
}
