using UnityEngine;
using System.Collections;

/// <summary>
/// The menu shown at start and on every return; a press closes it and starts the scanning flow.
/// </summary>
public class MainMenu : MonoBehaviour 
{
	[SerializeField]
	private IXRITROSceneController sceneController;
	
	[SerializeField]
	private UIWidget[] menuWidgets;
	
	[SerializeField]
	private BoxCollider menuCollider;
	
	private bool isShowing = false;
	
	#region Show menu
	
	public IEnumerator MenuIntro()
	{
		yield return StartCoroutine(Show(true));
	}
	
	public IEnumerator Restart()
	{
		yield return StartCoroutine(Show(true));
	}
	
	public bool IsShowing()
	{
		return isShowing;
	}
	
	private IEnumerator Show(bool show, float delta = .25f)
	{
		isShowing = show;
		menuCollider.enabled = false;
		
		foreach(UIWidget widget in menuWidgets)
		{
			TweenAlpha.Begin(widget.gameObject, delta, show ? 1 : 0);
		}
		yield return new WaitForSeconds(delta);
		
		menuCollider.enabled = show;
	}
	
	#endregion
	
	#region UI methods
	
	private void OnPress(bool isPressed)
	{
		IXRITROSceneController.buttonWasPressed = isPressed;
		
		if(!isPressed && isShowing)
		{
			StartCoroutine(Show(false));
			sceneController.MenuWasClosed();
		}
	}
	
	#endregion
}
