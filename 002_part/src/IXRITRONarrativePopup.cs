/*
 * Drives the sliding narrative dialog. It shows or hides the dialog with transform tweens, picks
 * one of two character images and types the text one character every 0.01 seconds. The scene
 * controller calls SetText and then Show. Continue either slides the popup out before the
 * conversation advances, or advances at once when the next speaker is the same. forceStopAnimation
 * is shared by Show, ContinuePopup, ClosePopup and the typing coroutine to cut typing short, and
 * textWasAnimated keeps finished text from being typed again.
 */
using UnityEngine;
using System.Collections;

public class IXRITRONarrativePopup : MonoBehaviour 
{
	[SerializeField]
	private IXRITROSceneController sceneController;
	
	[SerializeField]
	private UILabel narrativeTitle;
	
	[SerializeField]
	private UILabel narrativeText;
	
	[SerializeField]
	private TweenTransform showTween;
	
	[SerializeField]
	private TweenTransform hideTween;
	
	[SerializeField]
	private GameObject forgeImage;
	
	[SerializeField]
	private GameObject steelImage;
	
	[SerializeField]
	private IXRITRONarrativeContinueButton continueButton;
	
	/// <summary>
	/// Holds one object at a time; a later call replaces an earlier one, which is then no longer
	/// faded by this popup.
	/// </summary>
	private GameObject toDisableOnClose;
	
	private string title = string.Empty;
	private string text = string.Empty;
	
	private bool textWasAnimated = false;
	private bool forceStopAnimation = false;
	
	private bool isShowing = false;

	#region Narrative
	
	public void SetText(string title, string text)
	{
		// Stopping by name works here because Show starts BeginTextAnimation by its string name.
		StopCoroutine("BeginTextAnimation");
		textWasAnimated = false;
		forceStopAnimation = false;
		
		// Hide the dialog temporarily
		narrativeTitle.text = string.Empty;
		narrativeText.text = string.Empty;
		
		this.title = title;
		this.text = text;
	}
	
	public void AddContentToDisableOnClose(GameObject contentToDisable)
	{
		toDisableOnClose = contentToDisable;
	}

	public void ContinuePopup()
	{
		forceStopAnimation = true;
		StartCoroutine(_ContinuePopup());
	}
	
	private IEnumerator _ContinuePopup()
	{
		if(toDisableOnClose)
		{
			TweenAlpha.Begin(toDisableOnClose, 0.25f, 0);
			yield return new WaitForSeconds(.25f);
			NGUITools.SetActive(toDisableOnClose, false);
			toDisableOnClose = null;
		}
		
		// If two characters talk one after another, don't hide the narrative
		if(!sceneController.conversation.IsNextCharacterSameAsCurrent())
		{
			// The hide path of Show calls NarrativePopupWasContinued after its wait, so the
			// conversation advances only once the popup has slid out.
			yield return StartCoroutine(Show(false, false));
		}
		// Move the conversation forward
		else
		{
			sceneController.NarrativePopupWasContinued();
		}
		
		// This will force 'Show' to exit, but it only hides the popup when the conversation is over
		if(sceneController.conversation == null || sceneController.conversation.IsDone())
		{
			StartCoroutine(Show(false, false));
		}
	}
	
	public void ClosePopup()
	{
		forceStopAnimation = true;
		StartCoroutine(_ClosePopup());
	}
	
	private IEnumerator _ClosePopup()
	{
		if(toDisableOnClose)
		{
			TweenAlpha.Begin(toDisableOnClose, 0.25f, 0);
			yield return new WaitForSeconds(.25f);
			NGUITools.SetActive(toDisableOnClose, false);
			toDisableOnClose = null;
		}
		
		yield return StartCoroutine(Show(false, false));
	}
	
	public IEnumerator Show(bool show = true, bool showMaxSteel = false)
	{
		// The popup also re-shows while visible if the requested image is inactive, for example
		// when showMaxSteel is true and steelImage is not active.
		if (show && (!isShowing || (showMaxSteel && !steelImage.activeSelf) || (!showMaxSteel && !forgeImage.activeSelf)))
		{
			NGUITools.SetActive(forgeImage, !showMaxSteel);
			NGUITools.SetActive(steelImage, showMaxSteel);
			
			showTween.Reset();
			showTween.enabled = true;
			
			continueButton.AnimateButton(true);
			
			isShowing = true;
		}
		else if (!show && isShowing)
		{	
			hideTween.Reset();
			hideTween.enabled = true;
			
			continueButton.AnimateButton(false);
			
			isShowing = false;
		}

		// Set before the wait so that any typing already running blanks the labels and exits. The
		// show branch clears it again after the wait.
		forceStopAnimation = true;
		
		// Both directions wait for showTween's duration.
		yield return new WaitForSeconds(showTween.duration);
		if(!show)
		{	
			sceneController.NarrativePopupWasContinued();
		}
		else if(!textWasAnimated)
		{
			forceStopAnimation = false;
			
			StopCoroutine("BeginTextAnimation");
			StartCoroutine("BeginTextAnimation");
		}
	}
	
	private IEnumerator BeginTextAnimation()
	{
		narrativeTitle.text = title;
		narrativeText.text = string.Empty;
			
		// For a text of 100 characters, typing takes at least about one second, because each
		// character waits 0.01 seconds.
		for(int i = 0; i < text.Length; i++)
		{
			if(forceStopAnimation)
			{
				narrativeText.text = string.Empty;
				narrativeTitle.text = string.Empty;
				
				yield break;
			}
			
			narrativeText.text += text[i];
			yield return new WaitForSeconds(0.01f);
		}
		
		textWasAnimated = true;
	}

	#endregion
}
