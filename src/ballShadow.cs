using UnityEngine;

public class ballShadow : MonoBehaviour
{
}
