using UnityEngine;
using System.Collections;

public class HUD : MonoBehaviour {
	public GameObject hudContainer;
	public UILabel label;
	public enum HUD_MESSAGE
	{
		AIM = 0,
		DANGER = 1,
		FIRE = 2,
		TARGETING = 3,
		HIT = 4,
		RUN = 5
	}

	private bool hudInUse = false;													//  somebody else using hud? Yes=wait till they are done
	private string[] hud_messages = {
		"AIM AND FIRE BY TAPPING ON THE TURBO BLASTER",								//  AIM
		"DANGER!",																	//  DANGER
		"FIRE!",																	//  FIRE
		"TARGETING",																//  TARGETING
		"DIRECT HIT!",																//  HIT
		"Boom goes the dynamite. Nice Shooting, Tex! He's on the run now.'", 		//  RUN
	};

	public IEnumerator DisplayMessage(int msg)	{
		// check for HUD being used
		if (hudInUse)	yield break;												//  hud in use, exit
		hudInUse = true;															//  hud not in use, take control of it
		// hide and display hud messages
		label.text = hud_messages[msg];												//  message we want to display
		// Not awaited, so the half-second fade-in overlaps the five-second wait instead of adding
		// to it.
		StartCoroutine(FadeIn());													//  show message on HUD
		yield return new WaitForSeconds(5);											//  show hud message for 5 seconds
		yield return StartCoroutine(FadeOut());										//  hide hud
		hudInUse = false;															//  relinquish control of hud
	}
	/* Animate HUD coming in with messages*/

	private IEnumerator FadeIn(){
		yield return StartCoroutine(Fade(1));										//  alpha from 0 to 1
	}
	
	private IEnumerator FadeOut(){
		yield return StartCoroutine(Fade(0));										//  alpha from 1 to 0
	}
	
	private IEnumerator Fade(float targetAlpha){
		TweenColor[] tc = hudContainer.GetComponentsInChildren<TweenColor>();		//  tweenColor nGUI components
		
		for (int i=0; i < tc.Length; i++){											//  tween them all
			// The colour is always white; only the alpha varies.
			TweenColor.Begin(tc[i].gameObject, 0.5f, new Color(1,1,1,targetAlpha)); //  alpha to targetAlpha
		}
		
		// Waits 0.6 seconds, longer than the 0.5-second tween, so the fade has finished when this
		// returns.
		yield return new WaitForSeconds(0.6f);
	}
}
