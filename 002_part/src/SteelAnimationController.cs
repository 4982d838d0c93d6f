/*
 * Runs a character's scripted animation and audio once a target is tracked. Start hides the model
 * and allows the entrance after half a second. On the first frame with tracking, the model
 * appears, plays its entrance and enter audio, idles for two seconds and then sets the sequence
 * flag. From then on Update loops the sequence: activate with the fold-arms audio, wave with its
 * audio, then two seconds of idle before it repeats. Losing tracking stops all three audio sources
 * but does not stop the animations.
 */
using UnityEngine;
using System.Collections;

public class SteelAnimationController : MonoBehaviour {
	[SerializeField] private Animation steelAnimation;

	[SerializeField] private string enterAnimationName;
	[SerializeField] private string idleAnimationName;
	[SerializeField] private string activateAnimationName;
	[SerializeField] private string waveAnimationName;

	[SerializeField] private AudioSource steelEnterAudio;
	[SerializeField] private AudioSource steelWaveAudio;
	[SerializeField] private AudioSource steelFoldArmsAudio;

	/// <summary>
	/// Becomes true once, after the delay in Start, and is cleared when the entrance begins, so the
	/// entrance plays only once.
	/// </summary>
	private bool steelCanEnter;
	/// <summary>
	/// Set at the end of each coroutine and read by Update, which is how the sequence keeps
	/// repeating after the entrance.
	/// </summary>
	private bool steelAnimationSequenceCanPlay;

	IEnumerator Start()
	{
		steelAnimation.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		steelCanEnter = true;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{	
		// The else branch means the sequence cannot start in the same frame as the entrance. Once
		// the entrance is done, the loop continues whether or not tracking holds.
		if (steelCanEnter && IXRITROTrackableEventHandler.isTracking)
		{
			steelCanEnter = false;
			StartCoroutine(BeginSteelEntrance());
		}
		else if (steelAnimationSequenceCanPlay)
		{
			steelAnimationSequenceCanPlay = false;
			StartCoroutine(BeginSteelAnimationSequence());
		}

		// Only audio is stopped when tracking is lost; a running coroutine keeps starting its
		// animations and sounds.
		if (IXRITROTrackableEventHandler.isTracking == false)
		{
			if (steelEnterAudio.isPlaying)
				steelEnterAudio.Stop();
			
			if (steelWaveAudio.isPlaying)
				steelWaveAudio.Stop();
			
			if (steelFoldArmsAudio.isPlaying)
				steelFoldArmsAudio.Stop();
		}
	}

	/// <summary>
	/// Begins the steel entrance.
	/// </summary>
	IEnumerator BeginSteelEntrance()
	{
		steelAnimation.gameObject.SetActive(true);
		steelAnimation.Play(enterAnimationName);
		steelEnterAudio.Play();

		// Checks once a frame until no clip is playing on the Animation, then moves on to the next
		// step.
		while (steelAnimation.isPlaying)
		{
			yield return null;
		}

		steelAnimation.Play(idleAnimationName);
		
		yield return new WaitForSeconds(2f);
		steelAnimationSequenceCanPlay = true;
	}

	/// <summary>
	/// Begins the steel animation sequence.
	/// </summary>
	IEnumerator BeginSteelAnimationSequence()
	{
		Debug.Log("BeginSteel...");
		steelAnimation.Play(activateAnimationName);
		steelFoldArmsAudio.Play();
		
		while (steelAnimation.isPlaying)
		{
			yield return null;
		}

		steelAnimation.Play(waveAnimationName);
		steelWaveAudio.Play();
		
		while (steelAnimation.isPlaying)
		{
			yield return null;
		}
		
		steelAnimation.Play(idleAnimationName);
		yield return new WaitForSeconds(2f);
		steelAnimationSequenceCanPlay = true;
	}
}
