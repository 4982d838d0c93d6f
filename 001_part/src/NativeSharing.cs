using UnityEngine;
using System;

//handles everything about sharing
public class NativeSharing : MonoBehaviour
{
	#region EVENTS

	/// <summary>
	/// Occurs when facebook share successful.
	/// </summary>
	public event Action FacebookSuccess;

	/// <summary>
	/// Occurs when twitter share successful.
	/// </summary>
	public event Action TwitterSuccess;

	/// <summary>
	/// Occurs when weibo share successful.
	/// </summary>
	public event Action WeiboSuccess;

	/// <summary>
	/// Occurs when Text Message share successful.
	/// </summary>
	public event Action TextMessageSuccess;

	/// <summary>
	/// Occurs when email share successful.
	/// </summary>
	public event Action EmailSuccess;

	/// <summary>
	/// Occurs when copy paste string successful.
	/// </summary>
	public event Action CopyPastedSuccess;

	/// <summary>
	/// Occurs when print option success.
	/// </summary>
	public event Action PrintSuccess;

	/// <summary>
	/// Occurs when picture saved to camera roll successful.
	/// </summary>
	public event Action SavedSuccess;

	/// <summary>
	/// Occurs when facebook share failed.
	/// </summary>
	public event Action FacebookFailed;

	/// <summary>
	/// Occurs when twitter share failed.
	/// </summary>
	public event Action TwitterFailed;

	/// <summary>
	/// Occurs when weibo share failed.
	/// </summary>
	public event Action WeiboFailed;

	/// <summary>
	/// Occurs when Text Message share failed.
	/// </summary>
	public event Action TextMessageFailed;

	/// <summary>
	/// Occurs when email share failed.
	/// </summary>
	public event Action EmailFailed;

	/// <summary>
	/// Occurs when copy paste string failed.
	/// </summary>
	public event Action CopyPastedFailed;

	/// <summary>
	/// Occurs when print option failed.
	/// </summary>
	public event Action PrintFailed;

	/// <summary>
	/// Occurs when picture saved to camera roll failed.
	/// </summary>
	public event Action SavedFailed;

	/// <summary>
	/// Occurs when assigning to a contact successful.
	/// </summary>
	public event Action AssignContactSuccess;

	/// <summary>
	/// Occurs when assigning to a contact failed.
	/// </summary>
	public event Action AssignContactFailed;

	/// <summary>
	/// Occurs when any of the action successfully performed with name.
	/// </summary>
	public event Action<string> SharedSuccess;

	/// <summary>
	/// Occurs when any of the action failed with name.
	/// </summary>
	public event Action<string> SharedFailed;

	#endregion

	#region CONSTANTS

	/// <summary>
	/// Represents facebook from iOS
	/// </summary>
	public static readonly string ACTVT_FACEBOOK = "UIActivityTypePostToFacebook";

	/// <summary>
	/// Represents weibo from iOS
	/// </summary>
	public static readonly string ACTVT_WEIBO = "UIActivityTypePostToWeibo";

	/// <summary>
	/// Represents sms from iOS
	/// </summary>
	public static readonly string ACTVT_SMS = "UIActivityTypeMessage";

	/// <summary>
	/// Represents email from iOS
	/// </summary>
	public static readonly string ACTVT_EMAIL = "UIActivityTypeMail";

	/// <summary>
	/// Represents print from iOS
	/// </summary>
	public static readonly string ACTVT_PRINT = "UIActivityTypePrint";

	/// <summary>
	/// Represents copypaste from iOS
	/// </summary>
	public static readonly string ACTVT_COPYPASTE = "UIActivityTypeCopyToPasteboard";

	/// <summary>
	/// Represents assigncontact from iOS
	/// </summary>
	public static readonly string ACTVT_ASSIGNCNTCT = "UIActivityTypeAssignToContact";

	/// <summary>
	/// Represents save to camera from iOS
	/// </summary>
	public static readonly string ACTVT_SAVE = "UIActivityTypeSaveToCameraRoll";

	#endregion

	/// <summary>
	/// The status.
	/// </summary>
	private byte status;

	/// <summary>
	/// The _instance.
	/// </summary>
	static NativeSharing _instance;

	/// <summary>
	/// The _plugin.
	/// </summary>
	static AndroidJavaObject _plugin;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Stores whichever component woke last; Instance returns this field, so a second
		// NativeSharing in the scene replaces the first as the target.
		_instance = this;
	}

	/// <summary>
	/// Initializes the <see cref="NativeSharing"/> class.
	/// On Android, fetches the instance of the native sharing plugin.
	/// </summary>
	static NativeSharing()
	{
		// On every other platform _plugin stays null, so any later share call there throws a null
		// reference.
		if (Application.platform != RuntimePlatform.Android)
			return;

		using (AndroidJavaClass pluginClass
			= new AndroidJavaClass("com.dorbevik.socialsharing_plugin.SocialSharing_Activity"))
		{
			// The plugin object is fetched once per app run, since a static constructor runs only
			// once for the type.
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		}
	}

	/// <summary>
	/// Gets the instance of the native sharing.
	/// </summary>
	/// <value>The instance.</value>
	public static NativeSharing Instance
	{
		get
		{
			if (_instance == null)
			{
				// Java callbacks reach this component by the object name, so the name searched and
				// created here must match what the plugin sends to.
				GameObject go = GameObject.Find(@"NativeSharing");
				if (go == null)
					go = new GameObject(@"NativeSharing");
				// AddComponent runs Awake at once, which sets _instance before the return below; a
				// found object that already has the component still gets a second one.
				go.AddComponent<NativeSharing>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Present_s the sharing menu_ with picture and text.
	/// </summary>
	/// <param name="filePath">File path.</param>
	/// <param name="text_ToShare">Text_ to share.</param>
	private static void Present_SharingMenu_WithPictureAndText(string filePath, string text_ToShare)
	{
		// Sends two arguments, so the Java method must have an overload that takes only a path and
		// text.
		_plugin.Call("Present_SharingMenu_WithPictureAndText", filePath, text_ToShare);
	}

	/// <summary>
	/// Presents share options with text image url and subject
	/// </summary>
	/// <param name="filePath">name of the image located in Persistent data path</param>
	/// <param name="text_ToShare">sharing text</param>
	/// <param name="mail_Title">mail subject</param>
	public void NativeShare_UsingNativeMenu(string filePath, string text_ToShare, string mail_Title)	//Shows native sharing options
	{
		_plugin.Call("Present_SharingMenu_WithPictureAndText", filePath, text_ToShare, mail_Title);
	}
	
	//callback from java
	/// <summary>
	/// Actions the succeeded.
	/// sends callback to subscribed services
	/// </summary>
	/// <param name="ActionName">Action name.</param>
	void Action_Succeeded(string ActionName)	// Called from java passing Users action name
	{
		// The general event fires first with the raw name, even for names no case below handles.
		if (SharedSuccess != null)
			SharedSuccess(ActionName);
		
		// Matching is exact and case-sensitive against the names the Java side sends; an unknown
		// name raises only SharedSuccess.
		switch (ActionName)
		{
			case "Mail" :
				if (EmailSuccess != null)
					EmailSuccess();
				break;
			case "Text" :
				if (TextMessageSuccess != null)
					TextMessageSuccess();
				break;
			case "Save" :
				if (SavedSuccess != null)
					SavedSuccess();
				break;
			case "Facebook" :
				if (FacebookSuccess != null)
					FacebookSuccess();
				break;
			case "Twitter" :
				if (TwitterSuccess != null)
					TwitterSuccess();
				break;
			case "Weibo" :
				if (WeiboSuccess != null)
					WeiboSuccess();
				break;
			case "Print" :
				if (PrintSuccess != null)
					PrintSuccess();
				break;
			// A camera roll result is a saved picture.
			case "CameraRoll" :
				if (SavedSuccess != null)
					SavedSuccess();
				break;
			case "Contact" :
				if (AssignContactSuccess != null)
					AssignContactSuccess();
				break;
			case "Copy" :
				if (CopyPastedSuccess != null)
					CopyPastedSuccess();
				break;
		}
	}

	//callback from java
	/// <summary>
	/// Actions the failed.
	/// used to report back to subscribed services
	/// </summary>
	/// <param name="ActionName">Action name.</param>
	void Action_Failed(string ActionName)		// called from java
	{
		
		// Fires before the specific failure event, with the same name the Java side passed.
		if (SharedFailed != null)
			SharedFailed(ActionName);
		
		switch (ActionName)
		{
			case "Mail" :
				if (EmailFailed != null)
					EmailFailed();
				break;
			case "Text" :
				if (TextMessageFailed != null)
					TextMessageFailed();
				break;
			case "Save" :
				if (SavedFailed != null)
					SavedFailed();
				break;
			case "Facebook" :
				if (FacebookFailed != null)
					FacebookFailed();
				break;
			case "Twitter" :
				if (TwitterFailed != null)
					TwitterFailed();
				break;
			case "Weibo" :
				if (WeiboFailed != null)
					WeiboFailed();
				break;
			case "Print" :
				if (PrintFailed != null)
					PrintFailed();
				break;
			// A camera roll failure is a picture that was not saved.
			case "CameraRoll" :
				if (SavedFailed != null)
					SavedFailed();
				break;
			case "Contact" :
				if (AssignContactFailed != null)
					AssignContactFailed();
				break;
			case "Copy" :
				if (CopyPastedFailed != null)
					CopyPastedFailed();
				break;
		}
	}
}
