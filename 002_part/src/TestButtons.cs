using UnityEngine;

public class TestButtons : MonoBehaviour {
	
	private byte btn_Type;

	void Start()
	{
		btn_Type = 0; // Default fallback

		// The object's name picks the action. Any other name leaves type 0, so the first release
		// destroys the button.
		switch (transform.name) {

		case "Button_share":
			btn_Type = 1;
			break;

		case "Button_photo":
			btn_Type = 2;
			break;	

		default:
			Debug.Log ("Name not recognized : "+transform.name);
			break;
		}
	}


	void OnPress(bool _Down)
	{
		if (_Down)
			return; // We process it on lifting only.
		Debug.Log ("This is a log for a test Button");


		switch(btn_Type)
		{			
		case 1:
			Share_Manager.Instance.ButtonAction_SocialShare();
			break;

		case 2:
			Share_Manager.Instance.ButtonAction_PhotoCamera();
			break;

		default:
			// This button will be directly removed.
			Destroy(gameObject);
			break;
		}

	}

}
