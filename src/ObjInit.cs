/*
 * Places enemies and birds from the SHARED element group. SetEnemy casts down from above the pit
 * height to find ground, then picks a raptor, an animated enemy or an electric one by chance;
 * SetBird sends a bird from ahead at about the player's speed.
 */
using UnityEngine;

public class ObjInit : MonoBehaviour
{
	public static ObjInit _OI;

	void Awake()
	{
		_OI = this;
	}
	public void SetEnemy(Vector3 pos)
	{
		int ch = Random.Range (0, 100);
		bool stone = CheckStones (pos);
		// A layer 25 hit within a radius-1 sphere below pos cancels the spawn.
		if (stone)
			return;
		Vector3 spos = GetPoint (pos);
		int ch2 = Random.Range (0, 100);
		Transform obj;
		// ch is 0 to 99, so raptor works as a percent; e.g. raptor 30 spawns one on ch 0 to 29.
		if (ch < GameManager._GM.raptor)
		{
			 pos = GetPoint (pos - Vector3.forward * 0.5f);
			obj = GenElements._GE.GetElement ("SHARED", 7, pos, Quaternion.identity);
		}
		else
		{
			// ch2 above 20, 79 of 100 values, gives element 5; otherwise element 6.
			if (ch2 > 20)
			{
				obj = GenElements._GE.GetElement ("SHARED", 5, pos, Quaternion.identity);
				obj.GetComponent<ZoyAnimator>().Init(spos);
			}
			else
			{
				obj = GenElements._GE.GetElement ("SHARED", 6, pos, Quaternion.identity);
				obj.GetComponent<ZElectro>().Init(spos.y);
			}
		}
	}
	public void SetBird(Vector3 pos)
	{
		if (GameManager._GM.noBird)
			return;
		Vector3 spos = new Vector3 (pos.x + 20, Random.Range (6f, 7.5f), -5.1f);
		Transform obj = GenElements._GE.GetElement ("SHARED", 10, spos, Quaternion.Euler(0,90,0));
		// Bird speed is the player's x speed minus 1, at least 5.
		float speed = KangooControl._KC.rb.velocity.x - 1;
		if (speed < 5)
			speed = 5;
		obj.GetComponent<Bird> ().SetSpeed (speed);
	}
	Vector3 GetPoint(Vector3 pos)
	{
		RaycastHit hit;
		// The ray starts 15 above gameOverPit and reaches 20 down, hitting layers 9 and 25; a miss
		// gives Vector3.zero.
		if (Physics.Raycast (new Vector3(pos.x, GameManager._GM.gameOverPit + 15, pos.z), -Vector3.up, out hit, 20f,  1 << 9 | 1 << 25)) 
		{
			return hit.point;		
		}
		return Vector3.zero;
	}
	bool CheckStones(Vector3 pos)
	{
		RaycastHit hit;
		if (Physics.SphereCast (new Vector3(pos.x, GameManager._GM.gameOverPit + 15, pos.z), 1, -Vector3.up, out hit, 20f,  1 << 25)) 
		{
			return true;
		}
		return false;
	}
}
