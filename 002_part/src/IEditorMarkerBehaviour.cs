/*
 * Lets the editor handle a marker trackable: read and set its marker ID, and initialize it from a
 * Marker.
 */
using UnityEngine;

public interface IEditorMarkerBehaviour : IEditorTrackableBehaviour
{
    int MarkerID { get; }

    bool SetMarkerID(int markerID);
    /// <summary>
    /// Takes the Marker instance the behaviour is initialized from, separately from setting its ID.
    /// </summary>
    void InitializeMarker(Marker marker);
}
