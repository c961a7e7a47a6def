using UnityEngine;

public class RhinoControl : MonoBehaviour
{
}
