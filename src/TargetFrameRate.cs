/*
 * Turns off vSync at start so Application.targetFrameRate, which vSync would override, caps the
 * frame rate.
 */
using UnityEngine;

public class TargetFrameRate : MonoBehaviour {
	public int targetFrameRate = 60;

	void Start () {
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = targetFrameRate;
	}

	void Update () {
	}
}
