/*
 * A dropped gem that DropIt launches with an impulse and torque and schedules to unspawn. The
 * first trigger contact with a layer-12 collider counts one picked gem, plays its sound and
 * unspawns it.
 */
using UnityEngine;

public class RealParticles : MonoBehaviour {
		public Rigidbody rb;
		bool collected;
		int soundID;

		public void DropIt(Vector3 force, Vector3 torq, float time, int soundId) {
				collected = false;
				soundID = soundId;
				rb.AddForce(force, ForceMode.Impulse);
				rb.AddTorque(torq);
				GetComponent<Element>().UnspawnByTime(time);
		} 
		void OnTriggerEnter(Collider col) {
				// The flag stops a second overlapping collider from counting the same gem twice.
				if(collected)	return;
				if(col.gameObject.layer != 12)	return;
				collected = true;
				GameManager._GM.AddGems(SessionStats.PICKED_GEMS, 1);
				SoundList._SL.PlaySound(soundID);


				GetComponent<Element>().Unspawn();
		}
}
