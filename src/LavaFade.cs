/*
 * Pulses the _SelfIllumination value of every material in mats once per frame, reversing direction
 * every 2 seconds, for as long as fade stays true.
 */
using UnityEngine;
using System.Collections;

public class LavaFade : MonoBehaviour {

	public Material[] mats;

	bool fade;

	// Use this for initialization
	void Start () {
		StartCoroutine(Fade());
	}

	IEnumerator Fade()
	{
		fade = true;

		float timer =0.0f;

		int s = 1;
		float x = 0.0f;

		while(fade)
		{

			timer += Time.deltaTime;

			x += 0.01f*s;

			for(int f=0; f<mats.Length; f++)
			{
				mats[f].SetFloat("_SelfIllumination", 0.5f+x);
			}

			// At 60 fps, 120 frames add 1.2 to x before the direction flips and x starts falling
			// again.
			if( timer > 2.0f)
			{
				s*=-1;
				timer=0.0f;
			}

			yield return new WaitForEndOfFrame();
		}
	}
	
}
