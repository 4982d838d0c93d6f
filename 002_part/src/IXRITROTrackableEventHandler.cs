/*
 * Responds to found and lost events for one image target. On found it makes itself the scene
 * controller's current handler and cleans up any other experience. Depending on the serialized
 * start mode, it plays its conversation, additively loads a content scene, or both. It then
 * enables child renderers and colliders, fires the static trackingFound event and plays the hex
 * hide animation forward. On lost it disables those children and plays the hide animation
 * backward. The static isTracking and trackableName are the shared state the scene controller
 * reads each frame, and subclasses can override the custom coroutine, the lost coroutine and
 * ResetContent.
 */
using UnityEngine;
using System.Collections;

public class IXRITROTrackableEventHandler : MonoBehaviour, ITrackableEventHandler 
{
	#region PUBLIC_MEMBER_VARIABLES

	/// <summary>
	/// Shared by every handler; the most recent found or lost event of any handler decides its
	/// value.
	/// </summary>
	public static bool isTracking = false;
	public static bool IsAtHomeTracker = false;
	
	protected TrackableBehaviour mTrackableBehaviour;
	/// <summary>
	/// Limits the additive scene load to once per found-and-clean-up cycle; ResetContent clears it.
	/// </summary>
	protected bool contentWasAttached = false;
	/// <summary>
	/// Skips the reverse hex animation on the first lost event this handler receives.
	/// </summary>
	protected bool firstTimeLosingTracking = true;
	
	[SerializeField] protected AudioClip hexesAudio;
	[SerializeField] protected IXRITROSceneController sceneController;
	[SerializeField] protected Animation hexAnimation;
	[SerializeField] protected IXRITROConversation conversation;
	[SerializeField] private ConversationStart conversationStart;
	[SerializeField] private bool isAtHomeTracker = false;
	
	[SerializeField] private string assetsSceneName = "TurboCycle";
	
	// Trackable name
	public static string trackableName = string.Empty;
	
	// Info
	[SerializeField] private string infoTitle = "TITLE";
	[SerializeField] private string infoText = "some text";
	[SerializeField] private float infoFontScale = 30;
	
	// Events
	public static event System.Action trackingFound;
	public static event System.Action trackingLost;
	
	#endregion

	#region MONODEVELOP_FUNCTIONS

	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
	
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		
		firstTimeLosingTracking = true;
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		// Detected and tracked count as found; every other status counts as lost.
		if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
		{
			OnTrackingFound();
		}
		else
		{
			OnTrackingLost();
		}
	}
	
	public void Force_LostOfTracking()
	{
		OnTrackingLost();
	}
	#endregion
	
	#region Conversations
	
	protected void PlayConversation(IXRITROConversation conv)
	{
		sceneController.StartConversation(conv);
		// Clears the info flag and hides the info popup, so it does not stay up beside the
		// narrative.
		sceneController.CurrentExperienceHasInfo = false;
	
		StartCoroutine(sceneController.DisplayInfoPopup(false));
	}

	#endregion // PUBLIC_METHODS
	
	#region PROTOTYPE_FUNCTIONS

	protected IEnumerator Attach3DContent()
	{
		if (contentWasAttached == false)
		{	
			IsAtHomeTracker = isAtHomeTracker;
			
			// Only display the popup 1 time
			contentWasAttached = true;
			
			// Show the 3D content
			Application.LoadLevelAdditive(assetsSceneName);
			
			
			if(IsAtHomeTracker)
			{
				Metrics.Event("Take-home experience: "+assetsSceneName);
			}
			else
			{
				Metrics.Event("N-Tek experience: "+assetsSceneName);
			}

			// Hacks
			if(!string.IsNullOrEmpty(infoText))
			{
				sceneController.infoText = infoText;
				sceneController.infoTitle = infoTitle;
				sceneController.infoFontScale = infoFontScale;
				sceneController.CurrentExperienceHasInfo = true;
				
				StartCoroutine(sceneController.DisplayInfoPopup());
			}
			else
			{
				sceneController.CurrentExperienceHasInfo = false;
			}
		}
		
		yield return null;
	}
	
	public virtual void ResetContent()
	{
		contentWasAttached = false;
		
		if(conversation)
		{
			conversation.ResetConversation();
		}
	}
	
	protected virtual void StartedNewExperience()
	{
	}
	
	public void OnTrackingFound()
	{
		// Ignored while the menu is open. The controller calls this again when a conversation
		// ends.
		if(!sceneController.IsMenuClosed())
		{
			return;
		}
		
		// A different handler, or a current handler whose name starts with that game target name,
		// counts as a new experience: earlier content is destroyed and the info flag is cleared.
		// The same handler otherwise keeps its content.
		if(sceneController.currentTrackableEventHandler != this || sceneController.currentTrackableEventHandler.name.StartsWith("ImageTarget - 5 - Game"))
		{
			StartedNewExperience();
			
			// Clean up any current experiences
			sceneController.CleanUp3DContent();
			
			sceneController.currentTrackableEventHandler = this;
			sceneController.CurrentExperienceHasInfo = false;
		}
		
		Debug.Log(sceneController.currentTrackableEventHandler.name);
		
		// Setup the 3D content
		if(!contentWasAttached)
		{
			// Hides any stale info popup before content is attached.
			sceneController.InitExperience();
		}
		
		switch(conversationStart)
		{
		case ConversationStart.BeforeShowContent:
			StartCoroutine(_ShowConversationBeforeContent());
			break;
		
		case ConversationStart.DuringShowContent:
			StartCoroutine(_ShowConversationDuringContent());
			break;
		
		case ConversationStart.Custom:
			StartCoroutine(_CustomizedTracking());
			break;
		}
		
		// Set after the coroutines have started; each has only run up to its first yield at this
		// point.
		isTracking = true;	// HACK; set here
	}
	
	private IEnumerator _ShowConversationBeforeContent()
	{
		// Display narrative popup, in-game conversation
		if(conversation && !conversation.IsDone() && !contentWasAttached)
		{
			PlayConversation(conversation);
		}
		
		// Attach the content
		else
		{	
			if(!contentWasAttached)
			{
				yield return StartCoroutine(Attach3DContent());
			}
		}
		
		// Enable rendering:
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
	
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}
	
		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}
	
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		// Remember trackable name
		trackableName = mTrackableBehaviour.TrackableName;
		
		// Fires only once content is attached, so a found event during the conversation raises no
		// trackingFound.
		if(contentWasAttached && trackingFound != null)
		{
			trackingFound();
		}
		
		// Play the animation, but only if we have one
		if(hexAnimation)
		{
			// Waits for any running hex animation, so that hide starts from its first frame and
			// plays forward.
			while(hexAnimation.isPlaying)
			{
				yield return null;
			}
			
			hexAnimation["hide"].speed = 1;
			hexAnimation["hide"].time = 0;
			hexAnimation.Play("hide");
			
			// starting sound
			NGUITools.PlaySound(hexesAudio);
		}
		
		yield return null;
	}

	private IEnumerator _ShowConversationDuringContent()
	{
		// Display narrative popup, in-game conversation
		if(conversation && !conversation.IsDone() && !contentWasAttached)
		{
			PlayConversation(conversation);
		}
		
		// Attach the content
		if(!contentWasAttached)
		{
			yield return StartCoroutine(Attach3DContent());
		}
		
		// Enable rendering:
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
	
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}
	
		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}
	
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		// Remember trackable name
		trackableName = mTrackableBehaviour.TrackableName;
		
		if(contentWasAttached && trackingFound != null)
		{
			trackingFound();
		}
		
		// Play the animation, but only if we have one
		if(hexAnimation)
		{
			while(hexAnimation.isPlaying)
			{
				yield return null;
			}
			
			hexAnimation["hide"].speed = 1;
			hexAnimation["hide"].time = 0;
			hexAnimation.Play("hide");
			
			// starting sound
			NGUITools.PlaySound(hexesAudio);
		}
		
		yield return null;
	}
	
	protected virtual IEnumerator _CustomizedTracking()
	{
		// Attach the content
		if(!contentWasAttached)
		{
			// End the narrtive
			PlayConversation(null);
			
			yield return StartCoroutine(Attach3DContent());
		}
		
		// Enable rendering:
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
	
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = true;
		}
	
		// Enable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = true;
		}
	
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		// Remember trackable name
		trackableName = mTrackableBehaviour.TrackableName;
		
		if(contentWasAttached && trackingFound != null)
		{
			trackingFound();
		}
		
		// Play the animation, but only if we have one
		if(hexAnimation)
		{
			while(hexAnimation.isPlaying)
			{
				yield return null;
			}
			
			hexAnimation["hide"].speed = 1;
			hexAnimation["hide"].time = 0;
			hexAnimation.Play("hide");
			
			// starting sound
			NGUITools.PlaySound(hexesAudio);
		}
		
		yield return null;
	}
	
	private void OnTrackingLost()
	{
		StartCoroutine(_OnTrackingLost());
		
		// trackingLost fires only for a handler that has attached content.
		if(contentWasAttached && trackingLost != null)
		{
			trackingLost();
		}
		
		isTracking = false;	// HACK; set here
	}
	
	protected virtual IEnumerator _OnTrackingLost()
	{
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
		Collider[] colliderComponents = GetComponentsInChildren<Collider>();
		
		// Disable rendering:
		foreach (Renderer component in rendererComponents)
		{
			component.enabled = false;
		}
	
		// Disable colliders:
		foreach (Collider component in colliderComponents)
		{
			component.enabled = false;
		}
	
		Debug.Log("IXRITROTrackableEventHandler.Trackable " + mTrackableBehaviour.TrackableName + " lost");
		
		if(hexAnimation && !firstTimeLosingTracking && sceneController.IsMenuClosed())
		{
			// The reverse animation plays only when this handler has no conversation in progress.
			if(conversation == null || (conversation && (!conversation.HasStarted() || conversation.IsDone())))
			{
				while(hexAnimation.isPlaying)
				{
					yield return null;
				}
				
				// A speed of -1, starting at the clip's length, plays hide backward from its last
				// frame to its first.
				hexAnimation["hide"].speed = -1;
				hexAnimation["hide"].time = hexAnimation["hide"].length;
				hexAnimation.Play("hide");
	
				// starting sound
				NGUITools.PlaySound(hexesAudio);
			}
		}
		
		firstTimeLosingTracking = false;
		
		yield return null;
	}
	
	#endregion
	
	#region Conversation start
	
	/// <summary>
	/// The value set in the inspector picks which coroutine OnTrackingFound starts.
	/// </summary>
	private enum ConversationStart
	{
		BeforeShowContent = 0,
		DuringShowContent = 1,
		Custom = 2
	}
	#endregion // PROTOTYPE_FUNCTIONS
}
