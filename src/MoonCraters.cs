/*
 * Scatters the children of the craters object at random whenever the component is enabled, and
 * again when A is pressed. Each crater gets a random scale, position and spin one frame after the
 * transforms are gathered.
 */
using UnityEngine;
using System.Collections;

public class MoonCraters : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(DistribCraters());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
            OnEnable();
    }

    IEnumerator DistribCraters()
    {
        Transform[] craters = GetComponent<Transform>().FindChild("craters").GetComponentsInChildren<Transform>();

        yield return null;
        // Starts at 1 because GetComponentsInChildren also returns the craters transform itself,
        // and it comes first.
        for (int i = 1; i < craters.Length; i++)
        {

            float far = Random.Range(20, 180);
            float radius = Random.Range(0.5f, 2f);
            float height = Random.Range(0.5f, 1.1f);

            craters[i].localScale = new Vector3(radius, radius, height);
            craters[i].localPosition = new Vector3(Random.Range(10, 89), 0, far);
            craters[i].localRotation = Quaternion.Euler(-95, Random.Range(0, 360), 0);
        }
    }
}
