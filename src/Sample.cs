/*
 * Plays one animation clip at start, waits in a coroutine for that clip's length, then loads a
 * named level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sample : MonoBehaviour {
	
	public Animation myAnimation;
	
	void Start () {
		myAnimation.Play("Название твоей анимации");
		StartCoroutine(WaitForAnimation() );
		
	}
	
	void Update () {
		
	}
	
	IEnumerator WaitForAnimation() {
		yield return new WaitForSeconds(myAnimation.GetClip("Название твоей анимации").length);
		Application.LoadLevel("Название твоего уровня");
	}
	
}
