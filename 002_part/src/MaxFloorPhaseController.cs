/*
 * Runs a tap-triggered change from this phase's model to the next phase object. A tap on the
 * model's collider starts a coroutine. It dims the scene light, grows a force field, plays the
 * animations twice and swaps in the next phase. Then it restores the light and expands the force
 * field away. A static flag shared by all instances blocks a second transition while one runs, and
 * losing tracking cancels it. The static current phase is overwritten by each instance's Start.
 */
using UnityEngine;
using System.Collections;

public class MaxFloorPhaseController : MonoBehaviour
{
	public enum MaxFloorPhases
	{
		StreetClothes,
		BaseModel,
		StrengthModel
	};
	
	// Interface references
	[SerializeField]
	private IXRITRO3DContentInitializer initializer;
	
	// Object references
	[SerializeField]
	private MaxFloorPhases thisPhase;
	[SerializeField]
	private GameObject maxModel;
	[SerializeField]
	private BoxCollider maxCollider;
	[SerializeField]
	private GameObject nextPhase;
	[SerializeField]
	private Animation[] animations;
	[SerializeField]
	private GameObject forceField;
	[SerializeField]
	private AudioSource transformationAudio;
	
	// Used to gatekeep various systems (don't allow another transition until this one is complete)
	static private bool isTransitioning;
	
	static public MaxFloorPhases currentPhase = MaxFloorPhases.StreetClothes;
	
	private void Start()
	{
		currentPhase = thisPhase;
	}
	
	void Update() 
	{
		// Cancels only a running transition, putting the light back to 0.5, the same level the
		// coroutine restores at its end.
		if(isTransitioning && !IXRITROTrackableEventHandler.isTracking)
		{
			StopTransition();
		}
		
		if (Input.GetMouseButtonDown(0) && !IXRITROSceneController.buttonWasPressed)
		{
			Ray cameraRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			// The isTransitioning check here, and again inside the coroutine, keeps repeated taps
			// from starting overlapping transitions.
			if (Physics.Raycast(cameraRay, out hit) && hit.collider == maxCollider && !isTransitioning)
			{
				StartCoroutine("StartNextPhase");
			}
		}
	}
	
	void StopTransition()
	{
		// Stopping by name matches the string form used to start it. The force field is only
		// shrunk to zero here, not deactivated.
		StopCoroutine("StartNextPhase");
		transformationAudio.Stop();
		
		isTransitioning = false;
		initializer.controller.sceneLight.intensity = 0.5f;
		forceField.transform.localScale = Vector3.zero;
	}
	
	IEnumerator StartNextPhase()
	{
		// A phase without a next phase has nothing to switch to.
		if (isTransitioning || !nextPhase)
		{
			yield break;
		}
		
		Debug.Log("StartNextPhase()");
		
		float forceFieldMaxScale = 1.5f;
		isTransitioning = true;
		float scale = 0;
		if(nextPhase && animations.Length > 0)
		{
			transformationAudio.Play();
			
			float lightIntensity = initializer.controller.sceneLight.intensity;
			// At 0.05 per frame, a light at 0.5 reaches zero after about ten frames.
			while (lightIntensity > 0)
			{
				lightIntensity -= 0.05f;
				initializer.controller.sceneLight.intensity = lightIntensity;
		
				yield return new WaitForEndOfFrame();
			}
		
			forceField.SetActive(true);
			forceField.transform.localScale = Vector3.zero;
			// Grows by 0.1 per frame and stops once the scale passes 1.5.
			while (scale <= forceFieldMaxScale)
			{
				scale += 0.1f;
				forceField.transform.localScale = Vector3.one * scale;
			
				yield return new WaitForEndOfFrame();
			}
		
			// First animation needs to be in it's own loop so we can check each animation's state
			foreach(Animation a in animations)
			{
				a.Stop();
				a.Rewind();
				a.Play();
			}
			if (animations.Length > 0)
			{
				// Waits only while the first animation plays. Any others may still be running when
				// the second pass restarts them.
				while(animations[0].isPlaying)
				{
					yield return null;
				}
			}
					
			// Same with second animation
			foreach(Animation a in animations)
			{
				a.Stop();
				a.Rewind();
				a.Play();
			}
			if (animations.Length > 0)
			{
				while(animations[0].isPlaying)
				{
					yield return null;
				}
			}
		}
		
		// This runs even when the branch above is skipped; the check at the top ensures nextPhase.
		nextPhase.SetActive(true);
		maxModel.SetActive(false);
		
		// This half runs only if the force field is active, which the animated branch above sets.
		if(forceField && forceField.activeSelf)
		{
			float lightIntensity = 0;
			while (lightIntensity < 0.5f)
			{
				lightIntensity += 0.05f;
				initializer.controller.sceneLight.intensity = lightIntensity;
		
				yield return new WaitForEndOfFrame();
			}
		
			scale = forceFieldMaxScale;
			// Expands from 1.5 by 0.25 per frame until the scale passes 5, then hides the field.
			while (scale <= 5.0f)
			{
				scale += 0.25f;
				forceField.transform.localScale = Vector3.one * scale;
			
				yield return new WaitForEndOfFrame();
			}
			forceField.SetActive(false);
		}
		
		maxModel.SetActive(true);
		
		gameObject.SetActive(false);
		// Still runs in the same step after the object is deactivated. Clearing the shared flag
		// lets the next phase accept taps.
		isTransitioning = false;
	}
}
