using UnityEngine;
using UnityEngine.UI;
using uTools;

public class SpawnManager : MonoBehaviour {

	public static SpawnManager _SM;
	
	
	void Awake()
	{
		_SM = this;
	}//

	// Use this for initialization
	void Start () {
	
	}//END START

	// Update is called once per frame
	void Update () {
	
	}//END UPDATE

	



	
}//END CLASS
