/*
 * On each Fire1 press it casts a ray from the main camera through the pointer. If the ray hits any
 * collider, it restarts every listed Animation.
 */
using UnityEngine;

public class PlayOnTouch : MonoBehaviour {
	public Animation[] animations;
	
	void Update() {
		if (Input.GetButtonDown("Fire1")) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				PlayAll();
			}
		}	
	}
	
	public void PlayAll() {
		Debug.Log("Playing");
		for (int i = 0; i < animations.Length; i++) {
			// Stop and Rewind before Play make each animation restart from the beginning even if
			// it is already running.
			animations[i].Stop();
			animations[i].Rewind();
			animations[i].Play();
		}
	}
}
