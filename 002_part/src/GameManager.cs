/*
 * Runs one play session: rounds, health, score, combo, level and the start and end popups. A
 * session begins either from the AR intro or from a popup button. StartGame then loops Elementor
 * rock rounds until GameOver clears gameStarted. Hits arrive through IncrementScore and damage
 * through LoseHealth. Combo and level changes are announced through the three Action fields, and
 * the best score is kept in PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the POPUP enum values, so the array order must follow the enum.
	/// </summary>
	[SerializeField] GameObject[] UI_POPUP_Manager;
	/// <summary>
	/// Index 0 shows the high score and index 1 the player's score, whose colour marks a new
	/// record.
	/// </summary>
	[SerializeField] UILabel[] UI_LABEL_Scoring;
    [SerializeField] private AudioClip _hurt;
    [SerializeField] private AudioClip _rock;
    [SerializeField] private Camera_ShakeEffect _shake;
    [HideInInspector] public int curLevel;
    [HideInInspector] public bool gameStarted;
    private bool isIxritroMode;
    private bool is_Unlocked;
    private int hits_SinceInjury = 1;
    private byte current_Combo = 1;
    private int[] levelUpScores = new int[] { 4000, 9000, 15000 };

    public GameObject myRoot;
    public IXRITRO3DContentInitializer ixritro;
    public Elementor elementor;
    public HUD hud;
    public UISprite[] healthTicks;
    private int health;
    public UILabel scoreLabel;
    private int high_score;
    private int score;

    public Action<byte> Action_ComboIncrease;
    public Action Action_ComboDecrease;
    public Action Action_LevelUp;

    private enum POPUP
    {
        ENDGAME_LOCKED,
        ENDGAME_UNLOCKED,
        STARTGAME_LOCKED,
        STARTGAME_UNLOCKED,
        STARTGAME_UNLOCKED_SPECIAL,

    }

    private bool clickedThruPopup;
    private GameObject arCam;
    private static GameManager _instance;

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("GameManager");
                go.AddComponent<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Requires an AudioSource on the same object; without one, the whole object is destroyed at
    /// once.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        _as = GetComponent<AudioSource>();

        if (_as == null)
            DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Health starts as one point per tick sprite. An object named ARCamera - 2 marks arrival from
    /// the AR view: it is hidden and the intro runs instead of waiting for a popup.
    /// </summary>
    private void Start()
    {
        health = healthTicks.Length;
        arCam = GameObject.Find("ARCamera - 2");

        if (arCam != null)
        {
            isIxritroMode = true;
            arCam.SetActive(false);
            StartCoroutine(GameIntro());
        }
        else
        {
            Debug.Log("Game Mode");
        }
    }

    private void Update()
    {
        // Raises at most one level per frame, and only from levels 0 and 1: above 4000 points
        // level 0 becomes 1, and above 9000 level 1 becomes 2.
        if (curLevel < 2 && score > levelUpScores[curLevel])
        {
            if(Action_LevelUp != null)
                Action_LevelUp();
            curLevel++;
        }
    }

    public void Display_LockedGame_PopUp()
    {
        UI_POPUP_Manager[(int) POPUP.STARTGAME_LOCKED].SetActive(true);
    }

	public void Display_UnlockedGame_PopUp()
	{
        UI_POPUP_Manager[(int)POPUP.ENDGAME_UNLOCKED].SetActive(false);
        UI_POPUP_Manager[(int)POPUP.STARTGAME_UNLOCKED].SetActive(true);

        foreach (UISprite t in healthTicks)
        {
            t.spriteName = "health-green";
        }
	}

    public void Start_LockedGame()
    {
        UI_POPUP_Manager[(int)POPUP.STARTGAME_LOCKED].SetActive(false);
        Start_Game(false);
    }

    public void Start_UnLockedGame()
    {
        UI_POPUP_Manager[(int)POPUP.STARTGAME_UNLOCKED].SetActive(false);
        Start_Game(true);
    }

    public void ContinueToGame()
    {
        clickedThruPopup = true;
    }

    /// <summary>
    /// In the Start_PlayGame scene this just loads Start. Elsewhere it switches back to the AR
    /// camera, hides the game, closes the current conversation and forces the tracked target to
    /// count as lost.
    /// </summary>
    public void ReturnToIxriTro()
    {
        if (Application.loadedLevelName == "Start_PlayGame")
        {
            Application.LoadLevel("Start");
        }
        else
        {

            arCam.SetActive(true);
            myRoot.SetActive(false);
            ixritro.controller.Close_CurrentConversation();
            IXRITROTrackableEventHandler.trackableName = string.Empty;
            ixritro.controller.currentTrackableEventHandler.Force_LostOfTracking();
        }
    }
	public void IncrementScore(int amount)
    {

        // The hit count rises before the combo check, so the hit that crosses a threshold already
        // scores at the new combo.
        hits_SinceInjury++;

        From_hitsToCombo();

        // Example: after damage resets the streak to 0, the 11th hit lifts the combo from 1 to 2,
        // so a 20-point Elementor hit adds 40.
        score += amount * current_Combo;
		scoreLabel.text = score.ToString();
	}

	/// <summary>
	/// Ignored outside a session. Ticks turn red from the last index down: with three ticks, hits
	/// redden ticks 2, 1 and then 0, and the third hit ends the game. A non-fatal hit zeroes the
	/// streak, resets the combo to 1 and shakes the camera.
	/// </summary>
	public void LoseHealth()
    {
        if (!gameStarted)
            return;

        PlaySound(_hurt);

		health--;

		if (health > 0)
		{
			healthTicks[health].spriteName = "health-red";
            hits_SinceInjury = 0;
            _shake.Shake();

            if (current_Combo > 1)
            {
                current_Combo = 1;

                if(Action_ComboDecrease != null)
                    Action_ComboDecrease();
            }

		}
		else
		{
			healthTicks[0].spriteName = "health-red";
			GameOver();
		}
	}

    public void Rock_Explosion()
    {
        PlaySound(_rock);
    }

    #region ScoreHandler

    /// <summary>
    /// Moves the combo up at most one step per hit, and only from the level just below: 1 to 2 past
    /// 10 hits, 2 to 3 past 30, 3 to 4 past 100, 4 to 5 past 200 and 5 to 10 past 1000.
    /// </summary>
    private void From_hitsToCombo()
    {
        if (hits_SinceInjury > 1000 && current_Combo ==5 )
        {
            current_Combo = 10;
            
            if(Action_ComboIncrease != null)
                Action_ComboIncrease(10);

            return;
        }

        if (hits_SinceInjury > 200 && current_Combo == 4)
        {
            current_Combo = 5;

            if (Action_ComboIncrease != null)
                Action_ComboIncrease(5);
            
            return;
        }

        if (hits_SinceInjury > 100 && current_Combo == 3)
        {
            current_Combo = 4;

            if (Action_ComboIncrease != null)
                Action_ComboIncrease(4);
            
            return;
        }

        if(hits_SinceInjury > 30  && current_Combo == 2)
        {
            current_Combo = 3;
            
            if (Action_ComboIncrease != null)
                Action_ComboIncrease(3);
            
            return;
        }
        
        if(hits_SinceInjury > 10  && current_Combo == 1)
        {
            current_Combo = 2;
            
            if (Action_ComboIncrease != null)
                Action_ComboIncrease(2);
            
            return;
        }
    }

    #endregion

    #region StartStop Gameflow

    /// <summary>
    /// Resets level, health, streak, combo and score, then starts the round loop; is_Unlocked
    /// decides whether the 30 second limit applies.
    /// </summary>
    private void Start_Game(bool _unlocked)
    {
        is_Unlocked = _unlocked;
        gameStarted = true;
        curLevel = 0;
        health = healthTicks.Length;
        hits_SinceInjury = 1;
        if (current_Combo > 1)
        {
            current_Combo = 1;

            if(Action_ComboDecrease != null)
                Action_ComboDecrease();
        }
        scoreLabel.text = "0";
        score = 0;

        Debug.Log("Start Game Unlocked :" + _unlocked);

        StartCoroutine(StartGame());
    }

    private IEnumerator GameIntro()
    {
        // gameStarted is set during the intro, so LoseHealth already counts damage. The wait below
        // ends when ContinueToGame sets clickedThruPopup.
        gameStarted = true;
        yield return StartCoroutine(elementor.EnterElementor());

        while (!clickedThruPopup)
            yield return null;

        yield return StartCoroutine(elementor.ExitElementor());

        StartCoroutine(StartGame());
        StartCoroutine(hud.DisplayMessage((int)HUD.HUD_MESSAGE.AIM));
    }

	private IEnumerator StartGame()
	{

        float startTime = Time.time;
        while (gameStarted)
        {
            // AR-intro and locked sessions end 30 seconds after the loop started. The time is
            // checked only between rounds, so a session can overrun by up to one round.
            if (isIxritroMode || !is_Unlocked)
            {

                if (Time.time - startTime > 30)
                {
                    GameOver();
                }
            }

			// One pass in four shows a random HUD message, with codes 0 to 3.
			if (UnityEngine.Random.Range(0, 4) == 0)
			{
				int rand = UnityEngine.Random.Range(0, 4);
			    StartCoroutine(hud.DisplayMessage(rand));
			}

			// Re-checked because GameOver may have run during this pass. Each round throws
			// curLevel + 2 rocks, which is 2 to 4.
			if (gameStarted)
				yield return StartCoroutine(elementor.ThrowRocks(curLevel + 2));
		}
	}

	private void GameOver()
	{
		gameStarted = false;
		StartCoroutine(elementor.ExitElementor());
        Display_EndGame_PopUp();
	}
    #endregion

    #region Popup_Handler

    /// <summary>
    /// GetInt gives 0 when no high score was saved yet, so any positive score sets the first
    /// record.
    /// </summary>
    private void Check_HighScore()
    {
        high_score = PlayerPrefs.GetInt("Game_HighScore");

        if(score > high_score)
        {
            PlayerPrefs.SetInt("Game_HighScore", score);
            high_score = score;
            UI_LABEL_Scoring[1].color = Color.green;
        }
        else
        {
            UI_LABEL_Scoring[1].color = Color.red;
        }
    }

    private void Display_EndGame_PopUp()
	{
        Check_HighScore(); //If the player has broken his highscore just before the end of the game -.-

        // Only an unlocked session outside the AR intro shows the score popup; every other session
        // gets the locked end popup.
        if (!isIxritroMode && is_Unlocked)
        {
            UI_POPUP_Manager[(int)POPUP.ENDGAME_UNLOCKED].SetActive(true);  //Unlocked game
            UI_LABEL_Scoring[0].text = "HIGH SCORE\n" + high_score;
            UI_LABEL_Scoring[1].text = "YOUR SCORE\n" + score;
        }
        else
        {
            UI_POPUP_Manager[(int)POPUP.ENDGAME_LOCKED].SetActive(true); // Locked Game
        }

	}
    #endregion

    #region Sound
    private AudioSource _as;

    /// <summary>
    /// One clip at a time: a playing clip is stopped and replaced.
    /// </summary>
    private void PlaySound(AudioClip _c)
    {
        if (_as.isPlaying)
        {
            _as.Stop();
        }

        _as.clip = _c;
        _as.Play();
    }

    #endregion
}
