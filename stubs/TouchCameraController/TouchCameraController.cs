// Stand-in for TouchCameraController (a touch camera-control script): the rocket scene's component, only switched on.
using UnityEngine;

public class TouchCameraController : MonoBehaviour
{
}
