using UnityEngine;

/// <summary>
/// A dialog's steps: who speaks, what is said, and the enhancement the step brings, begun when the
/// step shows or, when playOnEnd is set, when it is continued.
/// </summary>
public class IXRITROConversation : MonoBehaviour 
{
	public enum IXRITROCharacter
	{
		Forge,
		Steel
	}
	
	[System.Serializable]
	public class Step
	{
		public IXRITROCharacter character;
		public string text;
		public IXRITROConversationEnhancement enhancement;
		public bool playOnEnd;
	}
	
	[SerializeField]
	private Step[] steps = new Step[0];
	
	private int currentStep = 0;
	private bool hasStarted = false;
	
	#region Current step
	
	public IXRITROCharacter NextCharacter()
	{
		return steps[currentStep].character;
	}
	
	public string NextText()
	{
		hasStarted = true;
		return steps[currentStep].text;
	}
	
	public IXRITROConversationEnhancement NextEnhancement()
	{
		return steps[currentStep].enhancement;
	}
	
	public bool IsPlayingOnEnd()
	{
		return !IsDone() && steps[currentStep].playOnEnd;
	}
	
	public bool IsNextCharacterSameAsCurrent()
	{
		return currentStep + 1 < steps.Length && steps[currentStep + 1].character == steps[currentStep].character;
	}
	
	#endregion
	
	#region Progress
	
	public void NextStep()
	{
		currentStep++;
	}
	
	public bool IsDone()
	{
		return currentStep >= steps.Length;
	}
	
	public bool HasStarted()
	{
		return hasStarted;
	}
	
	public void ResetConversation()
	{
		currentStep = 0;
		hasStarted = false;
	}
	
	#endregion
}
