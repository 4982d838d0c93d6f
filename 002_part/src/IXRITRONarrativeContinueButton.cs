/*
 * Pulses the continue button's color while the narrative popup is showing, and turns a press into
 * the popup's continue step.
 */
using UnityEngine;
using System.Collections;

public class IXRITRONarrativeContinueButton : MonoBehaviour 
{
	[SerializeField]
	private IXRITRONarrativePopup popup;
	
	private bool shouldAnimate = false;
	private bool isAnimating = false;
	
	#region UI methods
	
	private void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			IXRITROSceneController.buttonWasPressed = true;
			popup.ContinuePopup();
		}
		else
		{
			IXRITROSceneController.buttonWasPressed = false;
		}
	}

	#endregion
	
	#region Continue button animateion
	
	public void AnimateButton(bool animate)
	{
		shouldAnimate = animate;
	}
	
	void Update()
	{
		// isAnimating blocks a second pulse until the current 0.5-second green-then-white cycle
		// ends. The pulse repeats for as long as shouldAnimate stays true.
		if(shouldAnimate && !isAnimating)
		{
			StartCoroutine(BeginAnimation());
		}
	}
	
	private IEnumerator BeginAnimation()
	{
		isAnimating = true;
		
		float delta = .25f;
		
		TweenColor.Begin(this.gameObject, delta, Color.green);
		yield return new WaitForSeconds(delta);
		
		TweenColor.Begin(this.gameObject, delta, Color.white);
		yield return new WaitForSeconds(delta);
		
		isAnimating = false;
	}
	
	#endregion
}
