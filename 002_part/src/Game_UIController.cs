/*
 * Routes popup button clicks to the managers. Start maps the object's name to a code, and OnPress
 * acts on release. Launch, unlock-popup and return buttons call GameManager; the unlock choice
 * buttons call Game_UnlockManager.
 */
using UnityEngine;

public class Game_UIController : MonoBehaviour
{
    private byte btn_Type;

	// Use this for initialization
	private void Start ()
    {
        switch(transform.name)
        {
            //Start PopUp
            case "btn_Locked":
                btn_Type = 0;
                break;

            case "btn_Unlocked":
                btn_Type = 1;
                break;

            case "btn_LockGame_Launch":
                btn_Type = 2;
                break;

            case "btn_UnlockGame_Launch":
                btn_Type = 3;
                break;

            case "btn_MainMenu":
                btn_Type = 4;
                break;
                
            case "btn_No":
                btn_Type = 5;
                break;

            case "btn_Yes":
                btn_Type = 7;
                break;

            case "btn_StartGameUnlocked":
                btn_Type = 6;
                break;
            // An unknown name only logs. btn_Type keeps its default of 0, so releasing that button
            // acts like btn_Locked.
            default:
                Debug.LogError("Object does not exist : " + transform.name);
                break;
        }
	}

    private void OnPress(bool isPressed)
    {
        // The press itself is ignored; the action happens when the button is let go.
        if (isPressed)
            return;

        switch(btn_Type)
        {
            case 0:
                GameManager.Instance.ReturnToIxriTro();
                break;

            case 1:
                GameManager.Instance.Display_UnlockedGame_PopUp();
                break;

            case 2:
                GameManager.Instance.Start_LockedGame();
                break;

            case 3:
                GameManager.Instance.Start_UnLockedGame();
                break;

            case 4:
                GameManager.Instance.ReturnToIxriTro();
                break;

            // The codes are only keys shared between Start and this switch, so btn_Yes being 7 and
            // btn_StartGameUnlocked being 6 just has to match here.
            case 7:
                Game_UnlockManager.Instance.Start_LookForTracker();
                break;

            case 5:
                Game_UnlockManager.Instance.Start_LockedGame();
               break;

            case 6:
                Game_UnlockManager.Instance.Start_UnlockedGame();
                break;
        }
    }
	
}
