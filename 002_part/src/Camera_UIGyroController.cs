/*
 * Turns a held on-screen button into repeated CameraMotion turns. Start maps the object's name to
 * a direction code, OnPress stores whether the button is down, and every Update while it is down
 * calls the matching turn method.
 */
using UnityEngine;

public class Camera_UIGyroController : MonoBehaviour
{
    [SerializeField] private CameraMotion _Controller;
    private byte btn_Type;
    private bool _isDown;

    private void Start()
    {
        // On devices reporting a gyroscope the button is hidden, but Start still goes on to set
        // its code.
        if (SystemInfo.supportsGyroscope)
        {
            gameObject.SetActive(false);
        }

        switch (transform.name)
        {
            case "btn_GyroLeft":
                btn_Type = 0;
                break;

            case "btn_GyroRight":
                btn_Type = 1;
                break;

            case "btn_GyroUp":
                btn_Type = 2;
                break;

            case "btn_GyroDown":
                btn_Type = 3;
                break;

            // Any other name removes the object, so only the four names above survive.
            default:
                Destroy(gameObject);
                break;
        }
    }

    private void OnPress(bool isDown)
    {
        _isDown = isDown;
    }

    private void Update()
    {
        if (!_isDown)
            return;

        switch (btn_Type)
        {
            case 0:
                _Controller.onLeft_Pressed();
                break;

            case 1:
                _Controller.onRight_Pressed();
                break;

            case 2:
                _Controller.onUp_Pressed();
                break;

            case 3:
                _Controller.onDown_pressed();
                break;

            default:
                Debug.LogWarning("THAT SHOULD NOT HAPPEN. EVER");
                break;
        }
    }

}
