using UnityEngine;

public class CommandCenter_DisableContinueEnhancement : IXRITROConversationEnhancement {
	[SerializeField]
	private GameObject narrativeContinueButton;

	public override void BeginEnhancement ()
	{
		// Hides the narrative continue button when this conversation step begins.
		NGUITools.SetActive(narrativeContinueButton, false);
	}

	public override void EndEnhancement ()
	{
		// Brings the button back once the conversation leaves this step.
		NGUITools.SetActive(narrativeContinueButton, true);
	}
}
