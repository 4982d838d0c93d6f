/*
 * A player blaster. Once the game has started, releasing Fire1 spawns a copy of the blast prefab
 * aimed at the target. The copy is pushed forward and destroyed after half a second, while the
 * fire animation and sound play. Trigger contact from anything not named as a blast clone plays
 * the injury flash and animation. Firing stays blocked for the injury clip's length.
 */
using UnityEngine;
using System.Collections;

public class TurboBlaster : MonoBehaviour
{
	public Transform target;
	public GameObject blastPrefab;
	public GameObject injuryFlash;
	private bool injured;
	[SerializeField]
	private AudioClip _ac;
	private AudioSource _as;

	void Start()
	{
		_as = GetComponent<AudioSource>();
		_as.clip = _ac;
	}
	
	public void FireBlast()
	{
		GameObject clone = Instantiate(blastPrefab, blastPrefab.transform.position, Quaternion.identity) as GameObject;
		clone.transform.LookAt(target);
		clone.SetActive(true);
		clone.rigidbody.AddForce(clone.transform.forward * 1000.0f);
		GameObject.Destroy(clone, 0.5f);
		animation.Stop();
		animation.Play("fire");
		_as.Play();
	}

	IEnumerator PlayInjury()
	{
		injured = true;
		injuryFlash.SetActive(true);
		animation.Play("injury");
		yield return new WaitForSeconds(animation["injury"].length);
		injuryFlash.SetActive(false);
		injured = false;
	}
	
	void Update ()
	{
		if(!GameManager.Instance.gameStarted)
			return;
		if(!injured && Input.GetButtonUp("Fire1"))
		{
			FireBlast();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.name != "TurboBlast(Clone)")
		{
			StartCoroutine(PlayInjury());
		}
	}	
}
