/*
 * Chooses between the unlock screen and the game using the saved Game_Unlocked flag. With the flag
 * unset, Start hides the game and the tracker and waits. The Yes button turns the tracker on, and
 * a tracking gain saves the flag and shows the unlocked popup. No, or the unlocked start button,
 * hands over to GameManager's locked or unlocked start popup. With the flag set, Start goes
 * straight to the unlocked popup. Escape reloads the Start scene at any time.
 */
using UnityEngine;

public class Game_UnlockManager : MonoBehaviour
{
	[SerializeField] private GameObject game_Root;
	[SerializeField] private GameObject unlock_Root;
	[SerializeField] private GameObject ui_Root; 
	[SerializeField] private GameObject unlocked_PopUp;
    [SerializeField] private GameObject unlocked_Combo;
    [SerializeField] private GameObject[] ui_ToHide;
    [SerializeField] private UILabel updateText;
	[SerializeField] private GameObject _tracker;
	[SerializeField] private GameObject yes_Btn;
	[SerializeField] private GameObject no_Btn;
    private static Game_UnlockManager _instance;

    private void Start()
	{
        // GetInt returns 0 for a key never saved, so a first run takes this branch.
        if (PlayerPrefs.GetInt("Game_Unlocked") == 0)
        {
            game_Root.SetActive(false);
            unlock_Root.SetActive(true);
            _tracker.SetActive(false);
            foreach (GameObject t in ui_ToHide)
            {
                t.SetActive(false);
            }
            // Subscribed only here; removing a handler that was never added in OnDestroy does
            // nothing.
            GameTrackable_EventHandler.onTracking_Gained += Tracking_Gained;
        }
        else
        {
            unlock_Root.SetActive(false);
            game_Root.SetActive(true);
            ui_Root.SetActive(false);
            unlocked_Combo.SetActive(true);

            GameManager.Instance.Display_UnlockedGame_PopUp();
        }
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevel("Start");
    }

    public void Start_UnlockedGame()
    {
        unlock_Root.SetActive(false);
        game_Root.SetActive(true);
        ui_Root.SetActive(false);
        unlocked_PopUp.SetActive(false);
        unlocked_Combo.SetActive(true);

        foreach (GameObject t in ui_ToHide)
        {
            t.SetActive(true);
        }

        GameManager.Instance.Display_UnlockedGame_PopUp();
    }

    public void Start_LookForTracker(){

        updateText.text = "Now point your device\nat the special scanning \ntriggers in a store near \nyou to unlock the game!";
        yes_Btn.SetActive(false);
        no_Btn.SetActive(false);
        _tracker.SetActive(true);
    }
    
    public void Start_LockedGame()
    {
        NoUnlock_AndPlayGame();
    }

    void OnDestroy()
    {
        GameTrackable_EventHandler.onTracking_Gained -= Tracking_Gained;
    }

    private void Tracking_Gained()
    {
        // Saved as 1, so every later Start skips the unlock screen.
        PlayerPrefs.SetInt("Game_Unlocked",1);
        Metrics.Event("Game Unlocked");
        ui_Root.SetActive(false);
        unlocked_PopUp.SetActive(true);
    }

    private void NoUnlock_AndPlayGame()
    {
        unlock_Root.SetActive(false);
        game_Root.SetActive(true);
        ui_Root.SetActive(false);

        foreach (GameObject t in ui_ToHide)
        {
            t.SetActive(true);
        }

        GameManager.Instance.Display_LockedGame_PopUp();
    }

    /// <summary>
    /// Lazily creates a holder object; AddComponent runs Awake at once, which sets _instance before
    /// it is returned.
    /// </summary>
    public static Game_UnlockManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Gameflow_Manager");
                go.AddComponent<Game_UnlockManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }
}
