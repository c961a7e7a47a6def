/*
 * Sets isGrounded while a trigger overlaps this object and clears it on exit.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour {

	public bool isGrounded;

    private void OnTriggerStay()
    {
        isGrounded = true;
    }
    private void OnTriggerExit()
    {
        isGrounded = false;
    }
}
