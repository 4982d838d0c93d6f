using UnityEngine;

/// <summary>
/// Root of a content scene loaded additively when a target is found: hands the content to the scene
/// controller and puts it under the current image target, so tracking shows and hides it.
/// </summary>
public class IXRITRO3DContentInitializer : MonoBehaviour 
{
	public IXRITROSceneController controller;
	
	void Awake()
	{
		controller = FindObjectOfType(typeof(IXRITROSceneController)) as IXRITROSceneController;
		
		if(controller && controller.currentTrackableEventHandler)
		{
			controller.current3DContent = gameObject;
			transform.parent = controller.currentTrackableEventHandler.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}
}
