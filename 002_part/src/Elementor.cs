/*
 * Drives the enemy character: entering, leaving, rounds of rock throwing and being hit. Positions
 * come from five fixed local slots; each round clears them, then takes one for the character and
 * one per rock. Coroutines wait on midInjury so a stagger finishes before the next step, and
 * OnTriggerEnter turns contacts into injuries and GameManager score.
 */
using System.Collections;
using UnityEngine;

public class Elementor : MonoBehaviour
{
    public GameObject rockPrefab;

    public AudioSource enterFX;
    public AudioSource injuryFX;

    private Vector3[] appearPositions;
    private bool[] occupiedPositions;
    private int lastRand = 0;
    private bool allowHits;
    private bool midInjury;
    private bool can_BeHurt;
    private bool isOnScreen;

    // Use this for initialization
    private void Start()
    {
        // The five slots are the centre and one step along each side of the z and x axes.
        appearPositions = new Vector3[5];

        appearPositions[0] = new Vector3(0, 0, 0);
        appearPositions[1] = new Vector3(0, 0, -1.175185f);
        appearPositions[2] = new Vector3(0, 0, 1.175185f);
        appearPositions[3] = new Vector3(1.577495f, 0, 0);
        appearPositions[4] = new Vector3(-1.577495f, 0, 0);

        occupiedPositions = new bool[appearPositions.Length];

        for (int i = 0; i < occupiedPositions.Length; i++)
        {
            occupiedPositions[i] = false;
        }
    }

    public IEnumerator EnterElementor()
    {
        yield return StartCoroutine(PlayEnterClip());
        can_BeHurt = true;
        animation.PlayQueued("idle");
    }

    public IEnumerator ExitElementor()
    {
        yield return StartCoroutine(PlayExitClip());
        can_BeHurt = false;
    }

    /// <summary>
    /// One round: appear on a free slot, throw a rock every half second, hold the throw pose for
    /// 0.4 s, let the clip end, then exit. With amount 4, the character and the rocks fill all five
    /// slots.
    /// </summary>
    public IEnumerator ThrowRocks(int amount)
    {
        while (midInjury)
            yield return null;

        yield return StartCoroutine(AppearRandom());

        while (midInjury)
            yield return null;

        animation.CrossFade("throw_rocks");
        
        yield return new WaitForSeconds(.5f);

        for (int i = 0; i < amount; i++)
        {
            SummonRock();
            yield return new WaitForSeconds(.5f);
        }

        yield return new WaitForSeconds(.3f);
        // Speed 0 freezes the clip on its current frame; restoring speed 1 lets it finish.
        animation["throw_rocks"].speed = 0;
        yield return new WaitForSeconds(.4f);
        animation["throw_rocks"].speed = 1;

        while (animation.isPlaying)
            yield return null;

        while (midInjury)
            yield return null;

        yield return StartCoroutine(PlayExitClip());
    }

    private IEnumerator PlayEnterClip()
    {
        animation["enter"].speed = 1;
        animation["enter"].time = 0;
        animation.Play("enter");
        enterFX.Play();
        allowHits = true;
        isOnScreen = true;
        yield return new WaitForSeconds(animation["enter"].length);
    }
    
    private IEnumerator PlayExitClip()
    {
        // Exit reuses the enter clip played backwards from its end, so the wait below covers the
        // whole reversed clip.
        animation["enter"].speed = -1;
        animation["enter"].time = animation["enter"].length;        
        isOnScreen = false;
        allowHits = false;
        animation.Play("enter");
        yield return new WaitForSeconds(animation["enter"].length);
    }

    /// <summary>
    /// Starts at a random slot and walks forward, wrapping to 0, until it finds an unoccupied slot,
    /// which it marks. If the walk comes back to its start, a zero vector is returned and nothing
    /// is marked. For example, starting at 3 with slots 3 and 4 taken gives slot 0.
    /// </summary>
    private Vector3 GetRandomPosition()
    {
        lastRand = Random.Range(0, appearPositions.Length);
        int firstSlot = lastRand;

        while (occupiedPositions[lastRand])
        {
            lastRand = lastRand + 1 == appearPositions.Length ? 0 : lastRand + 1;

            if (lastRand == firstSlot)
                return new Vector3();
        }

        occupiedPositions[lastRand] = true;

        return appearPositions[lastRand];
    }

    private IEnumerator AppearRandom()
    {
        for (int i = 0; i < occupiedPositions.Length; i++)
            occupiedPositions[i] = false;

        transform.localPosition = GetRandomPosition();

        yield return StartCoroutine(PlayEnterClip());
    }

    private void SummonRock()
    {
        GameObject elem = Instantiate(rockPrefab) as GameObject;
        elem.transform.parent = rockPrefab.transform.parent;
        elem.transform.localPosition = GetRandomPosition();
        elem.transform.localRotation = Quaternion.identity;
        elem.transform.localScale = Vector3.one;
        elem.SetActive(true);
    }

    /// <summary>
    /// midInjury stays raised for the whole call, even when hits are not allowed, so waiting
    /// coroutines pause until the stagger clip's length has passed.
    /// </summary>
    private IEnumerator PlayInjury()
    {
        midInjury = true;

        if (allowHits)
        {
            can_BeHurt = false;
            // Range(0, 4) yields 0 to 3, so the HIT message shows on about one hit in four.
            int rand = Random.Range(0, 4);

            if (rand == 0)
                StartCoroutine(GameManager.Instance.hud.DisplayMessage((int)HUD.HUD_MESSAGE.HIT));


            Debug.Log("Hurt");
            animation.CrossFade("stagger");
            injuryFX.Play();
            yield return new WaitForSeconds(animation["stagger"].length);
        }
        else
        {
            Debug.Log("What");
        }

        midInjury = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Rock-tagged colliders are ignored; anything else counts as a hit and is destroyed below.
        if (other.tag == "Rock")
            return;

        if (!midInjury)
            StartCoroutine(PlayInjury());

        // Points are given only between the start of the enter clip and the start of the exit
        // clip; GameManager multiplies the 20 by the current combo.
        if (isOnScreen)
        {
            GameManager.Instance.IncrementScore(20);
        }

        Destroy(other.gameObject);
    }
}
