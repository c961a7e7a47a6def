/*
 * Swings the object up to 20 degrees either side of initRot's y angle on a sine wave (period about
 * 4.2 s), using unscaled time so it keeps moving when timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class AmuletRotate : MonoBehaviour {
    private Transform mT;
    public Vector3 initRot;

	void Start () {
        mT = transform;
        StopAllCoroutines();
        StartCoroutine(RotateIt());
	}
	
	IEnumerator RotateIt ()
    {
        float timer = 0f;

        while (true)
        {
            timer += Time.unscaledDeltaTime;
            mT.localRotation = Quaternion.Euler(initRot.x, initRot.y + Mathf.Sin(timer * 1.5f) * 20f, initRot.z);
            yield return null;
        }
    }
}
