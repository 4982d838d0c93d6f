/*
 * Captures the screen as a PNG in the persistent data folder and then shows it as an on-screen
 * preview with a close button. Access goes through a lazily created singleton. TakePhoto raises
 * the watermark flag so that OnGUI draws it into the current frame. A coroutine waits for the end
 * of that frame, reads the pixels, restores anti-aliasing and rotates the image for portrait. It
 * then writes the file, shows the preview and raises photoPreviewShown. ClosePreview hides the
 * preview and raises photoPreviewClosed. Update tracks the device orientation, which chooses the
 * watermark, the close-button position and whether the image is rotated.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;


// DON'T put this directly on a camera. Just place it somewhere in your scene.
public class PhotoCamera : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points at this component.
	/// </summary>
	static PhotoCamera _instance;

	/// <summary>
	/// Read only in Awake, so changing it later does not resize the preview rectangle.
	/// </summary>
	public float previewScale = 0.75f;

	
	Texture2D watermarkLandscape;
	Texture2D watermarkPortrait;
		
	Rect watermarkLandscapeRect;
	Rect watermarkPortraitRect;
		
	Rect closeButtonLandscapeRect;
	Rect closeButtonPortraitRect;
	
	Rect previewRect;
	public bool previewIsVisible = false;

	Texture2D _preview;
	Texture2D _closeButton;
	
	string _photoPath;
	
	bool showWatermark;

	bool isLandscape;
		
	bool _closeButtonExists = true;

	/// <summary>
	/// Holds the quality setting's anti-aliasing level from TakePhoto until the coroutine restores
	/// it after ReadPixels.
	/// </summary>
	int _antiAliasing;

	// Singleton instance
	public static PhotoCamera Instance
	{
		get
		{
			// AddComponent runs the new component's Awake at once, and Awake assigns _instance, so
			// the return below is the new component.
			if (_instance == null)
			{
				GameObject inst = new GameObject("PhotoCamera");
				inst.AddComponent<PhotoCamera>();
			}
			
			return _instance;
		}
	}
	
	// Photo path
	public string photoPath
	{
		get
		{
			return _photoPath;
		}
	}
    

	public event Action photoPreviewShown;     // raised whenever a photo preview is shown
	public event Action photoPreviewClosed;     // raised whenever the photo preview is closed

	// Awake
	void Awake()
	{
		// setup singleton instance
		_instance = this;
		
		// Setup image container
		_preview = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		
		float width = Screen.width * previewScale;
		float height = Screen.height * previewScale;
		float x = (Screen.width - width) / 2.0f;
		float y = (Screen.height - height) / 2.0f;
		// Centres the scaled preview, e.g. a 1920x1080 screen at 0.75 gives a 1440x810 rectangle
		// at (240, 135).
		previewRect = new Rect(x, y, width, height);
		
		_photoPath = string.Empty;
		
		watermarkLandscape = Resources.Load("Screenshot/watermark-landscape") as Texture2D;
		// On screens wider than 1500 pixels the watermark is drawn at twice its height. A
		// 100-pixel-tall texture on a 1920x1080 screen becomes a full-width strip at y 880, 200
		// pixels tall.
		if (Screen.width > 1500)
			watermarkLandscapeRect = new Rect(0, Screen.height - watermarkLandscape.height * 2, Screen.width, watermarkLandscape.height * 2);
		else
			watermarkLandscapeRect = new Rect(0, Screen.height - watermarkLandscape.height, Screen.width, watermarkLandscape.height);
		
		watermarkPortrait = Resources.Load("Screenshot/watermark-portrait") as Texture2D;
		// The portrait watermark is a full-height strip along the right edge, doubled in width on
		// screens wider than 1500 pixels.
		if (Screen.width > 1500)
			watermarkPortraitRect = new Rect(Screen.width - watermarkPortrait.width * 2, 0, watermarkPortrait.width * 2, Screen.height);
		else
			watermarkPortraitRect = new Rect(Screen.width - watermarkPortrait.width, 0, watermarkPortrait.width, Screen.height);

		_closeButton = Resources.Load("Screenshot/close") as Texture2D;
		
		// Centres each close button on a top corner of the preview: the right corner for landscape
		// and the left corner for portrait.
		closeButtonLandscapeRect = new Rect(previewRect.xMax - (_closeButton.width * 0.5f), previewRect.y - (_closeButton.height * 0.5f), _closeButton.width, _closeButton.height);
		closeButtonPortraitRect = new Rect(previewRect.xMin - (_closeButton.width * 0.5f), previewRect.y - (_closeButton.height * 0.5f), _closeButton.width, _closeButton.height);
		
		if (_closeButton == null)
			_closeButtonExists = false;
		
		// Deletes screenshots left from earlier runs each time the component wakes.
		CleanUp();
	}

	void Update()
	{
		// Only LandscapeLeft and Portrait change the flag; every other orientation keeps the last
		// value, which starts out false, i.e. portrait.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && !isLandscape)
			isLandscape = true;
		else if (Input.deviceOrientation == DeviceOrientation.Portrait && isLandscape)
			isLandscape = false;
	}
	
	void CleanUp()
	{
		string photoDir = Application.persistentDataPath;
		string[] fileEntries = Directory.GetFiles(photoDir);
		if (fileEntries == null)
			return;
		
		foreach (string file in fileEntries)
		{
			// Directory.GetFiles returns full paths, so this matches "screenshot" anywhere in the
			// path, which includes the prefix TakePhoto gives its files.
			if (file.Contains("screenshot"))
				File.Delete(file);
		}
	}

	// OnDestroy
	void OnDestroy()
	{
		_preview = null;
		watermarkLandscape = null;
		watermarkPortrait = null;
		if (_instance == this)
			_instance = null;
	}

	// Hide UI
	void HideUI()
	{
	}

	// Show UI
	void ShowUI()
	{
	}

	// Take photo
	// Returns: Path to photo
	public string TakePhoto()
	{
		// Setup photo name and URL
		string photoName = "screenshot" + System.DateTime.Now.Ticks + ".png";
		_photoPath = Application.persistentDataPath + "/" + photoName;
        // Saved for IXRITROShareButton, which reads "PhotoPath" to save the image to the gallery.
        PlayerPrefs.SetString("PhotoPath", _photoPath);
        PlayerPrefs.Save();
		
		// Disable anti-aliasing for faster screenshot; _takePhoto restores it after the capture
		_antiAliasing = QualitySettings.antiAliasing;
		QualitySettings.antiAliasing = 0;
		
		HideUI();
		
		// If there's a preview image already on screen, this hides it so it won't be captured.
		previewIsVisible = false;
		
		// OnGUI draws the watermark while this is true, so it ends up in the frame that the
		// coroutine reads.
		showWatermark = true;
		
		// Capture!
		StartCoroutine(_takePhoto());
		
		// Returns before the capture happens; the file exists only once the coroutine has written
		// it.
		return _photoPath;
	}

	// Take photo
	private IEnumerator _takePhoto()
	{
		// Waiting for the end of the frame lets rendering and the OnGUI watermark finish before
		// the screen is read.
		yield return new WaitForEndOfFrame();

		Debug.Log("Capture preview");
		_preview.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		_preview.Apply();
		QualitySettings.antiAliasing = _antiAliasing;
		
		yield return new WaitForEndOfFrame();
		
		Debug.Log("Begin saving preview to disk");

		byte[] bytes = _preview.EncodeToPNG();

		// In portrait the image is rotated 90 degrees into a height-by-width texture. Source
		// column c, row r goes to column r, row width-1-c. For example, in a 4x2 capture the pixel
		// at column 0, row 1 lands at column 1, row 3 of the 2x4 result.
		if (!isLandscape)
		{
			Color[] origPix = _preview.GetPixels();
			Color[] newPix = new Color[origPix.Length];
			for (int y = 0; y < _preview.width; y++)
			{
				for (int x = 0; x < _preview.height; x++)
				{
					int newX = x;
					int newY = _preview.width - y - 1;
					newPix[newY * _preview.height + newX] = origPix[x * _preview.width + y];
				}
			}

			Texture2D portraitTex = new Texture2D(_preview.height, _preview.width, TextureFormat.RGB24, false);
			portraitTex.SetPixels(newPix);
			portraitTex.Apply();

			bytes = portraitTex.EncodeToPNG();        
			// The rotated copy is needed only for encoding, so it is destroyed straight after;
			// _preview keeps the unrotated capture.
			Destroy(portraitTex);

		}

		Debug.Log("Writing to: " + _photoPath);

		File.WriteAllBytes(_photoPath, bytes);
		
		Debug.Log("End saving preview to disk");

		ShowUI();
		
		previewIsVisible = true;

		// Turns the watermark off after the file is written, so it appears only in the saved image
		// and not during the preview.
		showWatermark = false;
		
		if (this.photoPreviewShown != null)
		{
			this.photoPreviewShown();
		}
	}

	// Close preview
	public void ClosePreview()
	{
		// Clears the static flag that OnGUI keeps setting while the preview is visible.
		IXRITROSceneController.buttonWasPressed = false;

		previewIsVisible = false;
		
		if (this.photoPreviewClosed != null)
		{
			this.photoPreviewClosed();
		}
	}


	// Photo bytes
	// Returns: Array of bytes that make up the photo
	public byte[] PhotoBytes()
	{
		// Re-encodes whatever _preview holds now: the unrotated capture, or a texture passed to
		// Use_ToDisplayTexture.
		return _preview.EncodeToPNG();
	}

	// OnGUI
	void OnGUI()
	{
		if (previewIsVisible)
		{
			// Runs on every GUI pass while the preview is visible, so the flag stays set until
			// ClosePreview clears it.
			if (IXRITROSceneController.buttonWasPressed == false)
			{
				// Disable Upto10 button
				IXRITROSceneController.buttonWasPressed = true;
			}

			// ScaleToFit keeps the capture's aspect ratio inside the scaled rectangle.
			GUI.DrawTexture(previewRect, _preview, ScaleMode.ScaleToFit, false, 0.0f);

			if (isLandscape)
			{
				if (GUI.Button(closeButtonLandscapeRect, _closeButton, GUIStyle.none))
				    ClosePreview();
			}
			else
			{
				if (GUI.Button(closeButtonPortraitRect, _closeButton, GUIStyle.none))
					ClosePreview();
			}

		}

		if (showWatermark)
		{
			if (isLandscape)
				GUI.DrawTexture(watermarkLandscapeRect, watermarkLandscape);
			else
				GUI.DrawTexture(watermarkPortraitRect, watermarkPortrait);
		}
	}
	public void Use_ToDisplayTexture(Texture2D _tex){
		// Shows the given texture as the preview without taking a capture, and raises no
		// photoPreviewShown event.
		_preview = _tex;
		previewIsVisible = true;
	}
	public void Change_CloseButton_WithTexture(Texture2D _tex){
		_closeButton = _tex;
		_closeButtonExists = true;
	}
}
