/*
 * Coordinates the AR scene. Each frame it fades a ghost tracker hint and shows or hides the info
 * popup and the home button, based on the menu state and the static tracking flags. It owns the
 * current conversation and its enhancement. It steps them through NextCharacter, NextText and
 * NextEnhancement and shows each line in the narrative popup, whose continue path calls back
 * NarrativePopupWasContinued. Trackable handlers register as current and hand over their info
 * text. ResetMainMenu tears down content and conversation and restarts the menu, and MenuWasClosed
 * starts the startup narrative.
 */
using UnityEngine;
using System.Collections;

public class IXRITROSceneController : MonoBehaviour 
{
	/// <summary>
	/// The buttons shown here set this on press and clear it on release.
	/// </summary>
	public static bool buttonWasPressed = false;
	
	[SerializeField]
	private Animation hexes;
	
	public Light sceneLight;
	
	[SerializeField]
	private MainMenu mainMenu;
	
	[SerializeField]
	private UIWidget ghostTracker;
	
	[SerializeField]
	private IXRITRONarrativePopup narrativePopup;
	
	[SerializeField]
	private IXRITROConversation startupNarrative;
	
	[SerializeField]
	private IXRITROInfoPopup infoPopup;
	/// <summary>
	/// Write-only; the info popup clears it on press so Update stops showing the popup again.
	/// </summary>
	public bool CurrentExperienceHasInfo { set { currentExperienceHasInfo = value; }}
	
	[SerializeField]
	private GameObject infoTextLabel;
	private bool currentExperienceHasInfo = false;
	
	[SerializeField]
	private IXRITROHomeButton homeButton;
	
	public GameObject current3DContent;
	public IXRITROTrackableEventHandler currentTrackableEventHandler;
	public GestureHandler gestureHandler;
	
	private bool menuWasClosed = false;
	
	[SerializeField]
	private string gameTrackerNamePrefix = "MS5";
	
	private bool ghostTrackerIsAnimating = false;
	
	// Global conversation
	public IXRITROConversation conversation;
	
	// Global enhancment
	private IXRITROConversationEnhancement enhancement;
	
	// Narrative info
	public string narrativeTitle = "TITLE";
	public string narrativeText = "some text";
	public string infoTitle = "TITLE";
	public string infoText = "some text";
	public float infoFontScale = 30;
	
	#region MonoBehaviour methods
	
	void Awake()
	{
		Application.targetFrameRate = 120;
	}
	
	void Start () 
	{
		StartCoroutine(mainMenu.MenuIntro());
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape, which is also the Android back key, returns to the menu while the menu is
			// closed and quits while the menu is showing.
			if(IsMenuClosed())
			{
				ResetMainMenu();
			}
			else
			{
				Application.Quit();
			}
		}
		
		// Show the ghost tracker
		if(menuWasClosed && !IXRITROTrackableEventHandler.isTracking && !IXRITROTrackableEventHandler.trackableName.StartsWith(gameTrackerNamePrefix) && !IsConversationInPlay())
		{
			// The 0.5 alpha serves as both the target of the show fade and the test for whether
			// the hint counts as shown.
			if(ghostTracker.alpha < 0.5f && !ghostTrackerIsAnimating)
			{	
				StartCoroutine(ShowGhostTracker(true));
			}
		}
		else
		{
			if(ghostTracker.alpha >= 0.5f && !ghostTrackerIsAnimating)
			{
				StartCoroutine(ShowGhostTracker(false));
			}
		}
		
		// Update InfoPopup
		if(currentExperienceHasInfo)
		{
			if(IXRITROTrackableEventHandler.isTracking && menuWasClosed)
			{
				infoPopup.Show(true);
			}
			else if(!IXRITROTrackableEventHandler.isTracking || !menuWasClosed)
			{
				infoPopup.Show(false);
			}
		}
		
		// Update HomeButton
		if(menuWasClosed && !IXRITROTrackableEventHandler.trackableName.StartsWith(gameTrackerNamePrefix))
		{
			// ShowButton ignores a request for the state it already has, so calling it every frame
			// fades only on changes.
			homeButton.ShowButton(true);
		}
		else
		{
			homeButton.ShowButton(false);
		}
	}
	
	/*
	 * Called on tracking found by the tracking event handler
	 */
	public void InitExperience()
	{
		if(currentExperienceHasInfo)
		{
			// Passing false hides any info popup left over from an earlier experience when a
			// target is found.
			StartCoroutine(DisplayInfoPopup(false));
		}
	}
	
	#endregion
	
	#region Ghost tracker
	
	IEnumerator ShowGhostTracker(bool show)
	{
		if(ghostTrackerIsAnimating)
		{
			yield break;
		}
		
		ghostTrackerIsAnimating = true;
		
		if(show)
		{
			TweenAlpha.Begin(ghostTracker.gameObject, .25f, .5f);
		}
		else
		{
			TweenAlpha.Begin(ghostTracker.gameObject, .25f, 0);
		}
		yield return new WaitForSeconds(.25f);
		
		ghostTrackerIsAnimating = false;
	}
	
	#endregion
	
	#region 3D content
	
	public void CleanUp3DContent()
	{
		Debug.Log("current3DContent: "+current3DContent);
		
		if(current3DContent)
		{
			if(currentExperienceHasInfo)
			{
				StartCoroutine(DisplayInfoPopup(false));
			}
			
			// DestroyImmediate removes the content within this frame. ResetContent then clears the
			// handler's attached flag, so the next found event loads the content scene again.
			DestroyImmediate(current3DContent);
			currentTrackableEventHandler.ResetContent();
		}
	}
	
	#endregion
	
	#region Conversations
	
	private bool IsConversationInPlay()
	{
		if(conversation == null)
		{
			return false;
		}
		return conversation.HasStarted() && !conversation.IsDone();
	}
	
	/*
	 * Start a game-specific conversation
	 */
	public void StartConversation(IXRITROConversation conv)
	{
		StartCoroutine(_StartConversation(conv));
	}
	
	private IEnumerator _StartConversation(IXRITROConversation conv)
	{
		// Close the current narrative first
		if(conversation == startupNarrative || !conv)
		{
			// End the previous narrtive
			if(conversation && !conversation.IsDone())
			{
				Debug.Log("Ending conversation...");
				EndAnyConversation();
				Debug.Log("Done. Conversation is now: "+conversation);
				
				Debug.Log("Hiding popup");
				// Waits for the hide tween. The popup's hide path then calls
				// NarrativePopupWasContinued, which returns early because EndAnyConversation has
				// set the conversation to null.
				yield return StartCoroutine(DisplayNarrativePopup(false, false));
			}
		}
		
		// Load the new conversation
		conversation = conv;
		
		// With a null conv this returns at once, which is how a null request closes everything.
		ContinueConversation();
		yield return null;
	}
	
	/*
	 * Continue a game-specific dialog
	 */
	private void ContinueConversation()
	{
		// The conversation was ended, so just exit
		if(conversation == null)
		{
			return;
		}
		
		// Move the conversation forward
		IXRITROConversation.IXRITROCharacter currentCharacter = conversation.NextCharacter();
		string text = conversation.NextText();
		
		// Display the dialog
		narrativeTitle = string.Empty;
		// The title is always blank; the speaker is shown only through the image chosen by the
		// showMax argument below.
		narrativeText = text;
		
		// Decide if we should end the current enhancmenet
		if(enhancement != null && !conversation.IsPlayingOnEnd())
		{
			enhancement.EndEnhancement();
		}
				
		// New enhancmenets
		enhancement = conversation.NextEnhancement();
		if(enhancement != null && !conversation.IsPlayingOnEnd())
		{
			enhancement.BeginEnhancement();
		}
		
		StartCoroutine(DisplayNarrativePopup(true, currentCharacter == IXRITROConversation.IXRITROCharacter.Steel));
	}
	
	private void EndAnyConversation()
	{
		if(conversation && !conversation.IsDone())
		{	
			// Steps to the done state before ResetConversation, so no step of the conversation is
			// left pending.
			while(!conversation.IsDone())
			{
				conversation.NextStep();
			}
			// This will reset the conversation state
			conversation.ResetConversation();
			
			conversation = null;
			
			// Stop the enhancement of the dropped step
			if(enhancement != null)
			{
				enhancement.EndEnhancement();
			}
			
			enhancement = null;
		}
	}
	
	public void Close_CurrentConversation()
	{
		if(conversation && !conversation.IsDone())
		{			
			StartCoroutine(DisplayNarrativePopup(false, false));
		}
		
		EndAnyConversation();
		
		// Auto-scan
		hexes.Play ("select");
	}
	
	public void NarrativePopupWasContinued()
	{
		if(conversation == null)	// HACK: to prevent narrative from showing before conversation is set
		{
			return;
		}
		
		// If on end, begin the enhancement
		if(conversation.IsPlayingOnEnd() && enhancement != null)
		{
			enhancement.BeginEnhancement();
		}
		
		// Move the conversation forward
		conversation.NextStep();
		
		if(conversation.IsDone() == false)
		{
			ContinueConversation();
		}
		else
		{
			conversation = null;
			
			// Stop the enhancement
			if(enhancement != null)
			{
				enhancement.EndEnhancement();
			}
						
			enhancement = null;
			
			// If we are still at the loading screen, do nothing
			if(!IXRITROTrackableEventHandler.isTracking && !hexes.IsPlaying("load"))
			{	
				hexes.Play("select");
			}
			
			else if(currentTrackableEventHandler)
			{
				currentTrackableEventHandler.OnTrackingFound();
			}
		}
	}
	
	/*
	 * building blocks for starting IXRITRO conversations
	 */
		
	public IEnumerator DisplayNarrativePopup(bool show = true, bool showMax = false)
	{
		// Reads the public narrativeTitle and narrativeText set by ContinueConversation. A hide
		// call also passes these texts on to the popup.
		narrativePopup.SetText(narrativeTitle, narrativeText);
		yield return StartCoroutine(narrativePopup.Show(show, showMax));
	}
	
	public IEnumerator DisplayInfoPopup(bool show = true)
	{
		// Scales the label uniformly; an infoFontScale of 30 gives a local scale of (30, 30, 30).
		infoTextLabel.transform.localScale = Vector3.one * infoFontScale;
		infoPopup.SetText(infoTitle, infoText);
		infoPopup.Show(show, 0.25f);
		yield return null;
	}
	
	#endregion
	
	#region Main menu
	
	public void ResetMainMenu()
	{
		// Cleared first so that Update hides the home button, the ghost tracker and the info popup
		// from the next frame on.
		menuWasClosed = false;
		
		// Clean up any current 3D modles on screen
		CleanUp3DContent();
	
		if(conversation != null && !conversation.IsDone())
		{			
			StartCoroutine(DisplayNarrativePopup(false, false));
		}
		
		EndAnyConversation();
		
		// Show the main menu
		if(!mainMenu.IsShowing())
		{
			StartCoroutine(mainMenu.Restart());
		}
	}
	
	public void MenuWasClosed()
	{
		// Start the startup narrative
		startupNarrative.ResetConversation();
		// Resetting first makes the startup narrative replay from its start each time the menu
		// closes.
		StartConversation(startupNarrative);
		
		menuWasClosed = true;
	}
	
	public bool IsMenuClosed()
	{
		return menuWasClosed;
	}
	
	#endregion
}
