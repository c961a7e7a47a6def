/*
 * Points the attached camera's output at the assigned RenderTexture on Start, when one is set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RenderCameraTexture : MonoBehaviour
{
    public RenderTexture rt;

    void Start()
    {
        if (rt != null)
        { GetComponent<Camera>().targetTexture = rt; }
    }
}
