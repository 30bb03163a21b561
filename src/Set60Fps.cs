using UnityEngine;

public class Set60Fps : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// This is a request; vSync settings can override it on some platforms.
		Application.targetFrameRate = 60;
	}
}
