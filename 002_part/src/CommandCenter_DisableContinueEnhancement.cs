using UnityEngine;

public class CommandCenter_DisableContinueEnhancement : IXRITROConversationEnhancement {
	[SerializeField]
	private GameObject narrativeContinueButton;

	public override void BeginEnhancement ()
	{
		// Hides the narrative continue button when this conversation step begins.
		NGUITools.SetActive(narrativeContinueButton, false);
	}
}
