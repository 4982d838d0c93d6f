using UnityEngine;

/// <summary>
/// Turns the AR camera from the gyroscope when one is reported. Otherwise it turns from on-screen
/// button input that builds up and is applied once per frame.
/// </summary>
public class CameraMotion : MonoBehaviour
{
    private enum ButtonAlignmentH { LEFT, RIGHT, CENTER }
    private enum ButtonAlignmentV { TOP, BOTTOM, CENTER }

    [SerializeField] private float deltaAngleOnButtonPressed = 60.0f;
    [SerializeField] private float buttonScale = 1.0f;
    [SerializeField] private float buttonMargin = 60.0f;
    [SerializeField] private float buttonXOffset;
    [SerializeField] private float buttonYOffset = 20.0f;
    
    private float deltaXAngle = 0;
    private float deltaYAngle = 0;
    private Transform _transform;
    private bool gyroAvailable;
    private QCARBehaviour.WorldCenterMode previousWorldCenterMode;

    // Use this for initialization
    void Start()
    {
        // For performing the rotation world space rotation of the camera (i.e. not
        // relative to its parent), we need to create a new parent object so that the
        // parent's parent isn't rotated with the camera
        _transform = transform;
        // The camera goes under a new parent placed at its world position, and that parent goes
        // under the old one. Reparenting keeps the camera's world pose.
        Transform parent = transform.parent;
        GameObject cameraParent = new GameObject("CameraMotion");
        cameraParent.transform.position = transform.position;
        _transform.parent = cameraParent.transform;
        cameraParent.transform.parent = parent;
        
        gyroAvailable = Sensor.Get(Sensor.Type.GYROSCOPE).available;
        
        if (gyroAvailable)
        {
            // Disable auto-centering (mode that keeps poses fixed even if device is rotated)
            previousWorldCenterMode = QCARManager.Instance.WorldCenterMode;
            QCARManager.Instance.WorldCenterMode = QCARBehaviour.WorldCenterMode.NONE;
            SensorHelper.ActivateRotation();
        }
    }

    /// <summary>
    /// Button handlers only add to the total; LateUpdate turns it into a per-second rate and clears
    /// it. If this is called every frame while held, 60 gives 60 degrees per second, e.g. 2 degrees
    /// per frame at 30 fps.
    /// </summary>
    public void onRight_Pressed()
    {
        deltaYAngle += deltaAngleOnButtonPressed; 
    }

    public void onLeft_Pressed()
    {
        deltaYAngle -= deltaAngleOnButtonPressed; 
    }

    public void onDown_pressed()
    {
        deltaXAngle += deltaAngleOnButtonPressed; 
    }

    public void onUp_Pressed()
    {
        deltaXAngle -= deltaAngleOnButtonPressed; 
    }
	
    private Rect CreateButtonRect(Texture texture, ButtonAlignmentH alignH, 
                                  ButtonAlignmentV alignV)
    {
        // Sizes are in screen pixels scaled by density and buttonScale, and y grows downward since
        // TOP uses the margin. Example: a 64-pixel texture, factor 2, margin 60 on a 1080-wide
        // screen with RIGHT gives width 128 and x = 1080 - 120 - 128 = 832 before offsets.
        float width = texture.width * PlatformUtils.densityFactor * buttonScale;
        float height = texture.height * PlatformUtils.densityFactor * buttonScale;
        float margin = buttonMargin * PlatformUtils.densityFactor;
        
        float x;
        switch (alignH)
        {
            case ButtonAlignmentH.LEFT:
                x = margin;
                break;
            case ButtonAlignmentH.RIGHT:
                x = Screen.width - margin - width;
                break;
            default:
                x = 0.5f * (Screen.width - width);
                break;
        }
        
        float y;
        switch (alignV)
        {
            case ButtonAlignmentV.TOP:
                y = margin;
                break;
            case ButtonAlignmentV.BOTTOM:
                y = Screen.height - margin - height;
                break;
            default:
                y = 0.5f * (Screen.height - height);
                break;
        }
        
        x += buttonXOffset * PlatformUtils.densityFactor;
        y += buttonYOffset * PlatformUtils.densityFactor;
        
        return new Rect(x, y, width, height);
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (!gyroAvailable)
        {
            float deltaTime = Time.deltaTime;
            
            // Apply the combined angles to the camera
            Vector3 eulerAngles = _transform.localEulerAngles;
            // Pitch is held within ±85 degrees so the view cannot flip over the top; yaw has no
            // limit.
            eulerAngles.x = ClampAngle(eulerAngles.x + deltaXAngle * deltaTime, -85, 85);
            eulerAngles.y = eulerAngles.y + deltaYAngle * deltaTime;
            _transform.localEulerAngles = eulerAngles;
            
            // Reset the angles. This is important as the camera's update script operates
            // continuously regardless of whether any buttons are pressed. If we don't zero the
            // angles, then the camera will continue to rotate by a constant amount
            deltaXAngle = deltaYAngle = 0;
        }
        else
        {
            // With a gyroscope the sensor pose replaces the local rotation each frame, so button
            // input has no effect.
            _transform.localRotation = SensorHelper.rotation;
        }
    }
    
    private float ClampAngle(float theta, float min, float max)
    {
        // localEulerAngles reports 0..360, so 350 must become -10 before clamping, or it would
        // clamp to 85.
        if (theta > 180)
            theta -= 360;
        
        return theta > max ? max : (theta < min ? min : theta);
    }

    private void OnDestroy()
    {
        // Restore the prior world center mode, which Start saved only with a gyroscope
        if (gyroAvailable)
            QCARManager.Instance.WorldCenterMode = previousWorldCenterMode;
    }
}
