/*
 * Keeps a rigidbody's transform on the floor. Grounded casts two short downward rays behind and
 * ahead of the object along its flattened forward direction, then snaps its height to the higher
 * hit when off by more than floorOffset.
 */
using UnityEngine;

public class GroundControl : MonoBehaviour
{

    public Rigidbody rb;

    public Transform myTransform;

    public bool grounded;
    public bool grounding;

    
    //for running over floating points
    public float floorOffset = 0.005f;


    //---

    //layermask
    private int groundMask = 34079232;


    //---
    // Start is called before the first frame update
    void Start()
    {

    }

    public bool Grounded()
    {

        // A rising object counts as airborne, and this returns before grounded or grounding are
        // updated, so both keep their last values.
        if (rb.velocity.y > 0)
        {
            return false;
        }

        grounding = false;
        //---
        bool snapping =false;


        //	get the height of the castle point
        float ground = myTransform.position.y;

        RaycastHit hit;


        Ray ray;
        ray = new Ray();


        // Only i = -1 (behind) and i = 1 (ahead) cast. Each ray starts 0.5 above the position and
        // reaches 0.6, so it finds ground up to 0.1 below.
        for (int i = -1 ; i < 2; i++)
        {



            if (i != 0)
            {

                            Vector3 rayPosition = myTransform.position + (new Vector3(myTransform.forward.x, 0, myTransform.forward.z) * 0.4f * i) + (Vector3.up * 0.5f);
                        ray = new Ray(rayPosition, -Vector3.up);
                                               


                        if (Physics.Raycast(ray, out hit, 0.6f, groundMask))
                        {
                            if (i == -1)
                            {
                                ground = hit.point.y;

                            }

                            if ( i == 1)
                            {

                                // For example, with y at 1.0, a hit behind at 0.95 and one ahead
                                // at 0.98, ground becomes 0.98 and the object snaps up.
                                if (ground < hit.point.y)
                                    ground = hit.point.y;


                            }

                                snapping = true;

                        }

                        if (i == 1 )
                        {
                            // With no hits, ground still equals the current height, so nothing
                            // moves.
                            if (Mathf.Abs(myTransform.position.y - ground) > floorOffset)
                            { //NOT on ground
                                GroundCorrection(ground);
                                grounding = true;
                            }

                        }

            }
        }

        grounded = snapping;
        return snapping;
    }

    void GroundCorrection(float ground)
    {

        myTransform.position = new Vector3(myTransform.position.x, ground, myTransform.position.z);

    }
}
