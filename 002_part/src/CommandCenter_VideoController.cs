using UnityEngine;

public class CommandCenter_VideoController : MonoBehaviour {

	[SerializeField]
	private IXRITROSceneController _controller;

	[SerializeField]
	private IXRITROConversation _SecondConversation;

	private readonly string path = "Video.mp4";


	/** 
	 * Variables
	 */
	// @private
	private string mFilename; // File name of the video to play (Assets/StreamingAssets/)
	private bool videoHasplayed;
	private bool videoIsPlayingFullScreen;
	private bool isTakeHomeExperience;
	private bool waitForUserTo_Interact;
	private string _trackerNamePrefix;// Used to make the Difference between the kind of experience

	void Start() {
		videoHasplayed = false;
		isTakeHomeExperience = false; // False by default
		waitForUserTo_Interact = false;
		videoIsPlayingFullScreen = false;
		_trackerNamePrefix = "MS6_";

		mFilename =	"file://" + path;
	}


	void Update()
	{
		// Losing the MS6_ marker or opening the menu resets every playback flag, unless this is
		// the take-home experience.
		if(!IXRITROTrackableEventHandler.trackableName.StartsWith(_trackerNamePrefix) || !_controller.IsMenuClosed())
			// We only check it done when Scene tracking and the Menu_Main is not opened
		{
			if(!isTakeHomeExperience)
			{
				videoHasplayed = false;				
				videoIsPlayingFullScreen = false;
				waitForUserTo_Interact = false;
			}
			return;
		}

		// Update runs again only once the full-screen movie has returned, so this handles the end
		// of playback.
		if(videoIsPlayingFullScreen)
			Video_Ended();


		// A tap counts only when a conversation step has armed playback or a replay was allowed.
		if(!waitForUserTo_Interact)
			if(!videoHasplayed)
				return;

		// Check for user input
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			// Directly plays the video, starting at the beginning
			Video_Play();
		}
		if (QCARRuntimeUtilities.IsPlayMode() && Input.GetMouseButtonUp(0))
		{
			// Playing video as a Plane texture in the scene is currently not supported when using the Unity Editor's Play Mode.
			Debug.LogWarning("Playing videos is currently not supported in Play Mode.");
		}

	}


	public void Start_VideoFullScreen()
	{
		waitForUserTo_Interact = true;
	}



	public void Allow_UserToReplay()
	{
		waitForUserTo_Interact = false;
		videoHasplayed = true;

	}



	private void Video_Ended()
	{
		videoIsPlayingFullScreen = false;
		if(!isTakeHomeExperience)
		{
			if(waitForUserTo_Interact)
			{
				Debug.Log("Starting Several times ?");
				// Cleared first so each armed playback starts the second conversation only once. A
				// finished conversation is reset instead.
				waitForUserTo_Interact = false;

				if(_SecondConversation.IsDone())
					_SecondConversation.ResetConversation ();
				else
				{
					_controller.StartConversation (_SecondConversation);
				}
			}
		}
	}


	private void Video_Play()
	{
		// While buttonWasPressed is set, the tap neither plays the video nor triggers end
		// handling.
		if(IXRITROSceneController.buttonWasPressed)
			return;
		Debug.Log ("Playing the video");
		Handheld.PlayFullScreenMovie (path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		videoIsPlayingFullScreen = true;
	}
}
