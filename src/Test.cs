/*
 * Builds ten lists of ten flags where list i has its first i+1 entries true, then logs their true
 * counts, 1 through 10, between two marker lines.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class B1
{
	public List<bool> bools;
}

public class Test : MonoBehaviour {

	List<B1> bb = new List<B1>();
	
	void Start(){
		
		Debug.Log("!!!");
		for(int i = 0; i < 10; i++)
		{
			B1 b = new B1();
			b.bools = new List<bool>();

			for(int c = 0; c < 10; c++)
			{
				if(c <= i)
					b.bools.Add(true);
				else
					b.bools.Add(false);
			}
			bb.Add(b);
		}

		
		foreach(var b in bb)
		{
			Debug.Log(b.bools.Count(x => x == true));
		}
		Debug.Log("<<<");
	}
}
