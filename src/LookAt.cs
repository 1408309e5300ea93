using UnityEngine;

public class LookAt : MonoBehaviour {

	public Transform looAt;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.LookAt(looAt);
	}
}
