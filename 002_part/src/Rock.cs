/*
 * A rising rock projectile. On start it raises the rock, plays the ground animation and destroys
 * the grandparent hierarchy after five seconds. A second later it fires the parent rigidbody
 * forward. On trigger contact it stops, breaks and disables its collider. Hitting the player costs
 * health; anything else scores 10 and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Rock : MonoBehaviour
{
	public GameObject rock;
	public GameObject ground;

	void Start()
	{
		rock.animation["break"].speed = 3.0f;
		rock.transform.parent.animation.Play("rock_rise");
		ground.animation.Play();
		StartCoroutine(FireForward());
		GameObject.Destroy(transform.parent.parent.gameObject, 5.0f);
	}

	IEnumerator FireForward()
	{
		yield return new WaitForSeconds(1.0f);
		rock.animation["rock_rotate"].speed = 1.0f;
		rock.animation.Play("rock_rotate");
		// Force grows with level: level 0 gives 120, level 2 gives 360.
		transform.parent.rigidbody.AddForce(transform.forward * 120.0f * (GameManager.Instance.curLevel + 1));
		// Negative speed with time set to the clip length plays the enter animation backwards from
		// its end.
		ground.animation["enter"].speed = -1.0f;
		ground.animation["enter"].time = ground.animation["enter"].length;
		ground.animation.Play();
	}

	void OnTriggerEnter(Collider other)
	{
		transform.parent.rigidbody.velocity = Vector3.zero;
		if(rock.animation.isPlaying)
			rock.animation.Stop();
		rock.animation.Play("break");
		collider.enabled = false;
		if(other.tag == "Player")
		{
			GameManager.Instance.LoseHealth();
		}
		else
		{
			GameManager.Instance.Rock_Explosion();
			GameManager.Instance.IncrementScore(10);
			GameObject.Destroy(other.gameObject);
		}
		GameObject.Destroy(gameObject, 2.0f);
	}	
}
