/*
 * Fades a home button's background and icon in or out and, on a touch, returns the app to the main
 * menu. Pressing sets the shared static pressed flag and calls the scene controller's menu reset.
 * Releasing closes the photo preview, hides the screenshot button, clears the flag and passes null
 * to StartConversation, so no conversation is left running.
 */
using UnityEngine;

public class IXRITROHomeButton : MonoBehaviour 
{
	[SerializeField]
	private IXRITROSceneController sceneController;
	
	[SerializeField]
	private UIWidget buttonSprite;
	
	[SerializeField]
	private UIWidget buttonIconSprite;
	
	[SerializeField]
	private BoxCollider buttonCollider;
	
	[SerializeField]
	private IXRITROScreenshotButton cameraButton;
	
	[SerializeField]
	private PhotoCamera photoCamera;
	
	/// <summary>
	/// Starts true so the zero-length hide in Start runs the fade-out branch instead of being
	/// skipped as a repeat.
	/// </summary>
	private bool isShowing = true;
	
	#region MonoBehaviour methods
	
	void Start () 
	{
		// Disable the button initially
		buttonCollider.enabled = false;
		
		ShowButton(false, 0);
	}
	
	#endregion
	
	#region Show button
	
	public void ShowButton(bool show, float delta = .25f)
	{
		if (show && !isShowing)
		{
			Debug.Log("Show Home Button: " + show);
			
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 1);
			TweenAlpha.Begin(buttonIconSprite.gameObject, delta, 1);
			
			buttonCollider.enabled = true;
		}
		else if (!show && isShowing)
		{
			Debug.Log("Show Home Button: " + show);
			
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 0);
			TweenAlpha.Begin(buttonIconSprite.gameObject, delta, 0);
			
			buttonCollider.enabled = false;
		}
		
		isShowing = show;
	}
	
	#endregion
	
	#region UI methods
	
	private void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			IXRITROSceneController.buttonWasPressed = true;
			sceneController.ResetMainMenu();
		}
		else
		{
			photoCamera.ClosePreview();
			cameraButton.ShowButton(false);
			
			IXRITROSceneController.buttonWasPressed = false;
			sceneController.StartConversation(null);
		}
		
	}
	
	#endregion
}
