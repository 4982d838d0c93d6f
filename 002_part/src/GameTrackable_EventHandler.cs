/*
 * Relays a tracked target's state to static listeners. Start registers with the TrackableBehaviour
 * on the same object. A change to DETECTED or TRACKED stores the target's name in tracker_Name and
 * raises onTracking_Gained, while any other status only logs. Both statics are shared by every
 * instance.
 */
using System;
using UnityEngine;

public class GameTrackable_EventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;
    public static Action onTracking_Gained;
    public static string tracker_Name;

    #region PUBLIC_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        // Logs an initial lost state; before any detection, the logged name is whatever
        // tracker_Name already holds.
        OnTrackingLost();
    }

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS
    #region PRIVATE_METHODS


    private void OnTrackingFound()
    {
        tracker_Name = mTrackableBehaviour.TrackableName;

        if (onTracking_Gained != null)
            onTracking_Gained();

        Debug.Log("Trackable " + tracker_Name + " found");
    }


    private void OnTrackingLost()
    {
        Debug.Log("Trackable " + tracker_Name + " lost");
    }

    #endregion // PRIVATE_METHODS
}
