/*
 * On every enable, applies scaleFactor to this object's scale and, if randomRotate is set, a
 * random yaw to rotateRoot, which defaults to innerContainer.
 */
using UnityEngine;

public class FarScale : MonoBehaviour {

    public Transform innerContainer;
    public Vector3 scaleFactor;
    public bool randomRotate;
    public Transform rotateRoot;

    void Awake() {
        if (!rotateRoot) rotateRoot = innerContainer;
    }

    void OnEnable() {
        if (randomRotate) RandomRotate();
        transform.localScale = scaleFactor;
    }

    void RandomRotate() {
        // The int overload of Random.Range yields whole degrees from 0 to 359.
        SetRotate(Quaternion.Euler(0, Random.Range(0, 360), 0));
    }

    public void SetScaleFactor(Vector3 scale) {
        this.scaleFactor = scale;
    }

    public void SetRotate(Quaternion rot) {
        rotateRoot.localRotation = rot;
    }
}
