/*
 * Places this object once, at start, at the camera's top-centre screen point, 300 units deep.
 */
using UnityEngine;

public class HexesPositioner : MonoBehaviour 
{
	
	[SerializeField]
	Camera ARCamera;
	
	void Start ()
	{
		int h = Screen.height;
		int middle = Screen.width / 2;
		Vector3 topMiddle = ARCamera.ScreenToWorldPoint(new Vector3(middle, h, 300));
		Debug.Log("topMiddle: " + topMiddle);
		transform.localPosition =  topMiddle;
	}
}
