/*
 * Reports each ball collision to Kangaball._K: any contact makes the shot not clean, a contact
 * below y 2 counts as ground, and both play impact-scaled sounds.
 */
using UnityEngine;

public class KangaballBall : MonoBehaviour
{
    public Rigidbody rb;

    private void OnCollisionEnter(Collision c)
    {
        Collider cc = c.contacts[0].otherCollider;
        
        SoundList._SL.CreateSound(16, c.contacts[0].point, 2f, 0.08f * c.relativeVelocity.magnitude);
        if (cc.gameObject.layer == 16) {
            SoundList._SL.CreateSound(15, c.contacts[0].point, 2f, 0.08f * c.relativeVelocity.magnitude);
        }

		Kangaball._K.NotClear();
        if (rb.position.y < 2f)
        {
            Kangaball._K.Ground();
        }
    }
}
