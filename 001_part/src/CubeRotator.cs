using UnityEngine;

public class CubeRotator : MonoBehaviour {

	Transform cube;
	public float speed = 15f;
	private bool shouldRotate = true;

	// Use this for initialization
	void Start () {
		cube = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		if (shouldRotate) {
			// Turns about the local Z axis at speed degrees per second; 15 gives a full turn in 24
			// s.
			cube.Rotate (Vector3.forward, Time.deltaTime * speed);
		}
	}

	public void togglePauseRotation() {
		Debug.Log ("toggle pause");
		shouldRotate = !shouldRotate;
	}

}
