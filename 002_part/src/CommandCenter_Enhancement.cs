/*
 * When this conversation step begins, the video controller lets a touch play the video, then
 * starts its second conversation.
 */
using UnityEngine;

public class CommandCenter_Enhancement : IXRITROConversationEnhancement {
	[SerializeField]
	private CommandCenter_VideoController _videoController;

	public override void BeginEnhancement ()
	{
		_videoController.Start_VideoFullScreen ();
	}
}
