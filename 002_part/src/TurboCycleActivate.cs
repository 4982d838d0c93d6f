/*
 * On each left click it casts a ray from the main camera through the pointer. It plays the
 * activate animation only if the first collider hit is the cycle's own collider.
 */
using UnityEngine;

public class TurboCycleActivate : MonoBehaviour {
	[SerializeField] private BoxCollider cycleCollider;
	[SerializeField] private Animation cycleAnimation;
	
	[SerializeField] private string cycleActivateAnimationName;		
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			var ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit) && hit.collider == cycleCollider)
			{
				ActivateTurboCycle();
			}
		}
	}

	/// <summary>
	/// Activates the turbo cycle.
	/// </summary>
	void ActivateTurboCycle()
	{
		// isPlaying covers any clip on this Animation, so a click during playback is ignored
		// rather than restarting it.
		if (cycleAnimation.isPlaying)
			return;

		cycleAnimation.Play(cycleActivateAnimationName);
	}
}
