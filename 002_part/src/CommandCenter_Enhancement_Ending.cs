/*
 * At the ending step, a touch replays the video without restarting the controller's second
 * conversation.
 */
using UnityEngine;

public class CommandCenter_Enhancement_Ending : IXRITROConversationEnhancement {
	[SerializeField]
	private CommandCenter_VideoController _videoController;
	
	public override void BeginEnhancement ()
	{
		_videoController.Allow_UserToReplay ();
	}
}
