/*
 * Shakes this object around the pose it had when Shake was called. Shake saves the position and
 * rotation and loads the configured intensity and decay. Each Update then offsets the position
 * within a sphere of radius intensity and nudges every rotation component. When intensity reaches
 * zero, the saved pose is restored and a new Shake is accepted; calls made during a shake are
 * ignored.
 */
using UnityEngine;

public class Camera_ShakeEffect : MonoBehaviour 
{
    [SerializeField] private float user_IntensityValue = 0.1f;
    [SerializeField] private float user_DecayValue = 0.005f;
    private Vector3 originPosition;
    private Quaternion originRotation;
    private float shake_decay;
    private float shake_intensity;
    private bool is_AlreadyShaking;

    private void Update()
    {
        if (shake_intensity > 0)
        {
            transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
            transform.rotation = new Quaternion(originRotation.x + Random.Range(-shake_intensity, shake_intensity) *.2f,
                                                   originRotation.y + Random.Range(-shake_intensity, shake_intensity) *.2f,
                                                   originRotation.z + Random.Range(-shake_intensity, shake_intensity) *.2f,
                                                   originRotation.w + Random.Range(-shake_intensity, shake_intensity) *.2f);

            // Decay is applied per frame, not per second: with the defaults 0.1 and 0.005 the
            // shake lasts about 20 frames.
            shake_intensity -= shake_decay;

        }
        else if (is_AlreadyShaking)
        {
            // The shake has decayed: back to the pose it started from.
            transform.position = originPosition;
            transform.rotation = originRotation;
            is_AlreadyShaking = false;
        }
    }

    public void Shake()
    {
        if (is_AlreadyShaking)
            return;

        is_AlreadyShaking = true;
        originPosition = transform.position;
        originRotation = transform.rotation;
        shake_intensity = user_IntensityValue;
        shake_decay = user_DecayValue;
    }
}
