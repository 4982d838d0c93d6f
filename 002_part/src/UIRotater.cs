/*
 * Switches a UI object between landscape and portrait layouts by checking the device orientation
 * every frame and enabling the matching position tween when it changes. One second after start, it
 * moves the object to an optional start transform.
 */
using UnityEngine;
using System.Collections;

public class UIRotater : MonoBehaviour
{
    [SerializeField] private TweenTransform toLandscapePositionTween;
    [SerializeField] private TweenTransform toPortraitPositionTween;
    [SerializeField] private Transform startPosition;

    /// <summary>
    /// Starts true, so no tween runs until the device first reports Portrait.
    /// </summary>
    private bool isLandscape = true;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        if (startPosition)
        {
            this.gameObject.transform.position = startPosition.position;
        }
    }

    private void Update()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        // Only LandscapeLeft and Portrait are handled; other orientations, such as LandscapeRight
        // or FaceUp, keep the current layout.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && !isLandscape)
        {
            isLandscape = true;
            StartCoroutine(RotateToLandscape());
        }
        else if (Input.deviceOrientation == DeviceOrientation.Portrait && isLandscape)
        {
            isLandscape = false;
            StartCoroutine(RotateToPortrait());
        }
    }

    private IEnumerator RotateToLandscape()
    {
        this.toLandscapePositionTween.Reset();
        this.toLandscapePositionTween.enabled = true;
        yield return null;
    }

    private IEnumerator RotateToPortrait()
    {
        this.toPortraitPositionTween.Reset();
        this.toPortraitPositionTween.enabled = true;
        yield return null;
    }
}
