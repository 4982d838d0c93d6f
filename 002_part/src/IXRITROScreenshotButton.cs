/*
 * Fades a screenshot button in or out and, when pressed, asks the Share_Manager instance for the
 * photo camera action. Like the home button it hides instantly in Start. The collider is switched
 * only after the fade delay, so the button takes no touches while it is fading.
 */
using UnityEngine;
using System.Collections;

public class IXRITROScreenshotButton : MonoBehaviour 
{
	[SerializeField]
	private UIWidget buttonSprite;
	
	[SerializeField]
	private BoxCollider buttonCollider;
	
	private bool isShowing = true;
	
	#region MonoBehaviour methods
	
	void Start () 
	{
		// Disable the button initially
		buttonCollider.enabled = false;
		
		ShowButton(false, 0);
	}
	
	#endregion
	
	#region Show slider
	
	public void ShowButton(bool show, float delta = .25f)
	{
		// A coroutine cannot start on an inactive object, so calls made while the object is
		// inactive are dropped and isShowing keeps its old value.
		if(gameObject.activeSelf)
		{
			StartCoroutine(_ShowButton(show, delta));
		}
	}
	
	private IEnumerator _ShowButton(bool show = true, float delta = .25f)
	{
		if (show && !isShowing)
		{
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 1);
		}
		else if (!show && isShowing)
		{
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 0);
		}
		
		isShowing = show;
		
		yield return new WaitForSeconds(delta);
		
		buttonCollider.enabled = show;
	}
	
	#endregion
	
	#region UI methods
	
	private void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			IXRITROSceneController.buttonWasPressed = true;
			
			// from Share_Manager
			Share_Manager.Instance.ButtonAction_PhotoCamera();
		}
		else
		{
			IXRITROSceneController.buttonWasPressed = false;
		}
		
	}
	
	#endregion
}
