/*
 * Shows an information popup with a title and text, fading it in and out. The labels are filled
 * only after the fade-in has finished. SetText stores the strings and blanks the labels. Show then
 * starts a coroutine that tweens four widgets, records the new state, waits for the fade and
 * switches the touch collider. Pressing the popup hides it and tells the scene controller that the
 * current experience has no info, which stops the controller from showing it again every frame.
 */
using UnityEngine;
using System.Collections;

public class IXRITROInfoPopup : MonoBehaviour 
{
	[SerializeField]
	private IXRITROSceneController sceneController;
	
	[SerializeField]
	private UILabel infoTitle;
	
	[SerializeField]
	private UILabel infoText;
	
	[SerializeField]
	private UIWidget background;
	
	[SerializeField]
	private BoxCollider touchCollider;
	
	[SerializeField]
	private UIWidget closeButton;
	
	private string title = string.Empty;
	private string text = string.Empty;
	
	/// <summary>
	/// Starts true so that Start's hide call passes Show's state check and every widget fades to
	/// zero.
	/// </summary>
	private bool isShowing = true;
	
	#region MonoBehaviour methods
	
	void Start () 
	{
		// Disable the button initially
		touchCollider.enabled = false;
		
		Show(false, 0);
	}
	
	#endregion
	
	#region Slideshow

	public void SetText(string title, string text)
	{
		// Hide the slideshow temporarily
		infoText.text = string.Empty;
		infoTitle.text = string.Empty;
		
		this.title = title;
		this.text = text;
	}

	#endregion
	
	#region	UI methods
	
	private void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			IXRITROSceneController.buttonWasPressed = true;
			sceneController.CurrentExperienceHasInfo = false;
			
			Show(false);
		}
		else
		{
			IXRITROSceneController.buttonWasPressed = false;
		}
	}
	
	#endregion
	
	#region Show popup

	public void Show(bool show, float delta = .25f)
	{
		// A coroutine starts only on a real change of state, so the controller can call this every
		// frame without stacking fades.
		if ((show && !isShowing) || (!show && isShowing))
		{
			StartCoroutine(_Show(show, delta));
		}
	}
	
	private IEnumerator _Show(bool show = true, float delta = .25f)
	{
		Debug.Log("IXRITROInfoPopup._Show: "+show+"  "+isShowing);
		
		if (show && !isShowing)
		{		
			TweenAlpha.Begin(infoTitle.gameObject, delta, 1);
			TweenAlpha.Begin(infoText.gameObject, delta, 1);
			TweenAlpha.Begin(background.gameObject, delta, 1);
			TweenAlpha.Begin(closeButton.gameObject, delta, 1);
		}
		else if(!show && isShowing)
		{
			TweenAlpha.Begin(infoTitle.gameObject, delta, 0);
			TweenAlpha.Begin(infoText.gameObject, delta, 0);
			TweenAlpha.Begin(background.gameObject, delta, 0);
			TweenAlpha.Begin(closeButton.gameObject, delta, 0);
		}
		else
		{
			yield break;
		}
		
		isShowing = show;
		
		yield return new WaitForSeconds(delta);
		
		touchCollider.enabled = show;
		
		if(show)
		{
			infoTitle.text = title;
			infoText.text = text;
		}
	}
	
	#endregion
}
