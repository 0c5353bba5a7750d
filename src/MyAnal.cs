using UnityEngine;

/// <summary>
/// Empty component: Start and Update have no body, so it does nothing.
/// </summary>
public class MyAnal : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
