using UnityEngine;

/// <summary>
/// Something a conversation step does beside its text; IXRITROSceneController begins and ends it.
/// </summary>
public class IXRITROConversationEnhancement : MonoBehaviour 
{
	public virtual void BeginEnhancement()
	{
	}
	
	public virtual void EndEnhancement()
	{
	}
}
