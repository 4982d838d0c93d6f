/*
 * Keeps the screenshot and share buttons in step with target tracking, the photo preview and
 * native sharing results. It subscribes to those events in Start and unsubscribes in OnDestroy.
 * While tracking, the screenshot button shows unless a preview is open or the trackable's name
 * starts with the game prefix. ButtonAction_PhotoCamera either closes an open preview or hides the
 * button, turns off the UI camera and takes a photo. When the preview appears, the UI camera comes
 * back and the share button replaces the screenshot button. Closing the preview restores the
 * screenshot button from the last tracking state.
 */
using System;
using UnityEngine;

public class Share_Manager : MonoBehaviour {

	
	// Singleton instance
	private static Share_Manager _instance;

	#region INSPECTOR_PARAMS
	[SerializeField] private IXRITROScreenshotButton screenshotButton;
	[SerializeField] private IXRITROShareButton shareButton;
	[SerializeField] private Camera UI_Camera;
	#endregion
	
	#region PRIVATE_MEMBERS
	/// <summary>
	/// Updated by every tracking event, even while a preview is open, so onPreviewClosed can
	/// restore the right button.
	/// </summary>
	private bool _isCurrentlyTracking;
	#endregion
	#region PUBLIC_MEMBERS
	public static Share_Manager Instance
	{
		get{
			if (_instance == null)
			{
				GameObject inst = new GameObject("Share_Manager");
				inst.AddComponent<Share_Manager>();
			}
			
			return _instance;
		}
	}
	/// <summary>
	/// A trackable whose name starts with this prefix never brings up the screenshot button.
	/// </summary>
	[SerializeField] private string gameTrackableNamePrefix = "MS5";
	[SerializeField] private string shareText = "share text";
	#endregion
	
	// Use this for initialization
	void Awake()
	{
	
		_instance = this;
	
	
	} 
	#region UnityMonobehaviours
	void Start () {
		shareButton.ShowButton(false, 0.25f);
		IXRITROTrackableEventHandler.trackingFound += onTrackingGained;
		IXRITROTrackableEventHandler.trackingLost += onTrackingLost;
		// Reading PhotoCamera.Instance creates the photo camera if the scene has none yet.
		PhotoCamera c = PhotoCamera.Instance;
		c.photoPreviewShown += onPreviewShown;
		c.photoPreviewClosed += onPreviewClosed;
		
		
		NativeSharing n = NativeSharing.Instance;
		n.SharedSuccess += onSharingSuccess;
		n.SharedFailed += onSharingFailed;
		_isCurrentlyTracking = false;
	}
	void OnDestroy()
	{
		IXRITROTrackableEventHandler.trackingFound -= onTrackingGained;
		IXRITROTrackableEventHandler.trackingLost -= onTrackingLost;
		PhotoCamera c = PhotoCamera.Instance;
		c.photoPreviewShown -= onPreviewShown;
		c.photoPreviewClosed -= onPreviewClosed;
		
		
		NativeSharing n = NativeSharing.Instance;
		n.SharedSuccess -= onSharingSuccess;
		n.SharedFailed -= onSharingFailed;
	}
	#endregion
	#region Delegate_ActionMethods
	void onTrackingLost()
	{
		_isCurrentlyTracking = false;
		// While a preview is open, tracking changes are only recorded. The buttons are put right
		// when the preview closes.
		if (PhotoCamera.Instance.previewIsVisible)
			return;
		screenshotButton.ShowButton(false, 0.25f);
	}
	void onTrackingGained()
	{
		_isCurrentlyTracking = true;
		if (PhotoCamera.Instance.previewIsVisible)
			return;
		if (IXRITROTrackableEventHandler.trackableName.StartsWith(gameTrackableNamePrefix)){
			return;
		}
		Debug.Log("onTrackingFound - Show Camera");
		// The flag was just set to true, so this always shows the button.
		screenshotButton.ShowButton(_isCurrentlyTracking, 0.25f);
			
	}
	void onPreviewShown()
	{
		// Turns back on the UI camera that ButtonAction_PhotoCamera turned off before the capture.
		UI_Camera.enabled = true;
		screenshotButton.ShowButton(false, 0.25f);
		shareButton.ShowButton(true, 0.25f);
		
	}
	void onPreviewClosed()
	{
		// Applies the same rule as onTrackingGained: show only while tracking a trackable without
		// the game prefix.
		screenshotButton.ShowButton(_isCurrentlyTracking && !IXRITROTrackableEventHandler.trackableName.StartsWith(gameTrackableNamePrefix), 0.25f);
		shareButton.ShowButton(false, 0.25f);
	}
	void onSharingSuccess(string _t){
		// The metrics event name is the reported string with the loaded level's name added to the
		// end.
		Metrics.Event(_t + Application.loadedLevelName);
		Debug.Log("Action Success : " + _t);
	}
	void onSharingFailed(string _t){
		Debug.Log("Action Failed : " + _t);
	}
	#endregion
	void Start_SharingProcess(){
		// Shares the file from the last TakePhoto call, which may not be written yet if sharing
		// starts before the capture coroutine ends.
		NativeSharing.Instance.NativeShare_UsingNativeMenu(
			PhotoCamera.Instance.photoPath,
			shareText,
			"Mail Subject");
	}
	
	#region Public_ButtonMethods
	/// <summary>
	/// Button Action to call if you want to Trigger the PhotoCamera
	/// Makes the Preview Visible if it is not. (immediately capture anything, if so)
	/// </summary>
	public void ButtonAction_PhotoCamera(){
		if (PhotoCamera.Instance.previewIsVisible)
		{
			PhotoCamera.Instance.ClosePreview();
		}else{
			screenshotButton.ShowButton(false, 0.25f);
			// With the UI camera off, its view is not rendered in the frame the capture reads;
			// onPreviewShown turns it back on.
			UI_Camera.enabled = false;
			PhotoCamera.Instance.TakePhoto();
		}
		
	}
	public void ButtonAction_SocialShare(){
		// Called from the share button, either straight away for a stored age of 13 or more, or
		// after a birthdate that gives an age above 12.
		Start_SharingProcess();
	}
	#endregion
}
