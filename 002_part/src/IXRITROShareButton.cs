/*
 * Drives a share button that fades in and out and only becomes clickable once a fade has finished.
 * Pressing it checks the age stored in PlayerPrefs under "UserAge". Under 13 opens an Android
 * birthdate prompt, and otherwise asks Share_Manager to share. The prompt's result comes back
 * through EtceteraAndroidManager events, which are hooked while the component is enabled. A parsed
 * birthdate is turned into an age and saved. An age above 12 goes on to share, and a younger user
 * gets an alert while the photo at PlayerPrefs "PhotoPath" is saved to the gallery.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections;

public class IXRITROShareButton : MonoBehaviour
{
	#region INSPECTOR_PARAMS
	[SerializeField] private UIWidget buttonSprite;
	[SerializeField] private BoxCollider buttonCollider;
	#endregion

	#region PRIVATE_MEMBERS
	/// <summary>
	/// Starts true so that the ShowButton(false, 0) call in Start really runs the tween to alpha 0;
	/// with false the hide branch would be skipped.
	/// </summary>
	private bool isShowing = true;
	#endregion

	private void OnEnable()
	{
		// Removed again in OnDisable, so the prompt handlers stay attached only while this
		// component is enabled.
		EtceteraAndroidManager.promptFinishedWithTextEvent += AgeEntered;
		EtceteraAndroidManager.promptCancelledEvent += AgeVerificationCancelled;
	}
	private void OnDisable()
	{
		EtceteraAndroidManager.promptFinishedWithTextEvent -= AgeEntered;
		EtceteraAndroidManager.promptCancelledEvent -= AgeVerificationCancelled;
	}

	// Prompt finished
	void AgeEntered(string date)
	{
		// Add missing dashes
		if (date != null && date.Length >= 4)
		{
			// Turns the eight digits from the prompt into the parse format, e.g. "12251990"
			// becomes "12-251990" and then "12-25-1990".
			date = date.Insert(2, "-");
			date = date.Insert(5, "-");
		}
		
		Debug.Log("Date entered: " + date);
		DateTime dob = new DateTime();
		bool parsed = DateTime.TryParseExact(date, "MM-dd-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dob);
		if (parsed)
		{
			Debug.Log("Successful parse: " + dob.ToString());
			// Save an integer as a preference
			DateTime today = DateTime.Today;
			// Counts years by calendar year first, e.g. a birth month of 12 against a current
			// month of 3 gives one year too many until the next line corrects it.
			int age = today.Year - dob.Year;
			// If the birthday is still ahead this year, the birth date falls after today minus
			// that many years, so one year is taken off.
			if (dob > today.AddYears(-age)) age--; // offset age somehow..
			Debug.Log("Your age is: " + age);
			PlayerPrefs.SetInt("UserAge", age);
			PlayerPrefs.Save();

			// Uses the same threshold as OnPress: any age of 13 or more may share.
			if (PlayerPrefs.GetInt("UserAge") > 12)
			{
				Share_Manager.Instance.ButtonAction_SocialShare();
			}
			else
			{
				EtceteraAndroid.showAlert("Sorry", "You are not of age to share images. A copy has been saved to your device.", "OK");
				EtceteraAndroid.saveImageToGallery(PlayerPrefs.GetString("PhotoPath"), null);
			}
		}
		else
		{
			// Reached for any input that does not parse as a real MM-dd-yyyy date, including null
			// or too-short input that got no dashes.
			EtceteraAndroid.showAlert("Error", "You are required to enter your birthdate in the format: MMDDYYYY", "OK");
		}
	}

	// Prompt cancelled
	void AgeVerificationCancelled()
	{
		Debug.Log("Age verification cancelled");
		EtceteraAndroid.showAlert("Sorry", "We are not permitted to let you share photos unless you enter your age.", "OK");
	}

	// Use this for initialization
	void Start() 
	{
		// Turns the collider off at once so the button can't be pressed, and then hides it with no
		// fade.
		buttonCollider.enabled = false;
		ShowButton(false, 0.0f);
	}
	
	// Show button
	public void ShowButton(bool show, float delta = 0.25f)
	{
		// Each call starts its own coroutine, so with overlapping calls the collider ends up in
		// the state of whichever delay finishes last.
		StartCoroutine(_ShowButton(show, delta));
	}
	
	IEnumerator _ShowButton(bool show, float delta = 0.25f)
	{
		// Tweens only when the visible state actually changes. isShowing is updated at once, but
		// the collider changes only after the fade time.
		if (show && !isShowing)
		{
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 1);
		}
		else if (!show && isShowing)
		{
			TweenAlpha.Begin(buttonSprite.gameObject, delta, 0);
		}
		
		isShowing = show;
		
		yield return new WaitForSeconds(delta);
		
		buttonCollider.enabled = show;
	}
	
	// Action
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// The static flag stays set while the press is held and is cleared on release.
			IXRITROSceneController.buttonWasPressed = true;

			// Check if user has entered their age first
			if (PlayerPrefs.GetInt("UserAge") < 13)
			{
				EtceteraAndroid.showAlertPrompt("Notice", "Age verification required", null, "MMDDYYYY", "enter", "cancel");
			}
			else
			{
				Share_Manager.Instance.ButtonAction_SocialShare();
			}
		}
		else
		{
			IXRITROSceneController.buttonWasPressed = false;
		}
	}
}
