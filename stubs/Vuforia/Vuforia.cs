// Stand-in for the Vuforia AR plug-in: image targets whose status the player changes, their event
// handlers, the world centre mode, and the types the editor interfaces name.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler {
	void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}



public interface IEditorTrackableBehaviour {
}

public class TrackableBehaviour : MonoBehaviour {
	public enum Status {
		UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED
	}

	public string mTrackableName = "";
	private Status status = Status.UNKNOWN;
	private List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public string TrackableName {
		get { return mTrackableName; }
	}

	public void RegisterTrackableEventHandler (ITrackableEventHandler handler) {
		handlers.Add(handler);
	}

	// The tracker's first frame reports the target as not found.
	void Update () {
		if (status == Status.UNKNOWN) {
			OnTrackerUpdate(Status.NOT_FOUND);
		}
	}

	public void OnTrackerUpdate (Status newStatus) {
		Status previous = status;
		status = newStatus;
		if (previous != newStatus) {
			foreach (ITrackableEventHandler handler in handlers.ToArray()) {
				handler.OnTrackableStateChanged(previous, newStatus);
			}
		}
	}
}

public class QCARBehaviour : MonoBehaviour {
	public enum WorldCenterMode {
		SPECIFIC_TARGET, FIRST_TARGET, CAMERA, NONE
	}
}

public class QCARManager {
	private static QCARManager instance;

	public static QCARManager Instance {
		get { return instance ?? (instance = new QCARManager()); }
	}

	public QCARBehaviour.WorldCenterMode WorldCenterMode { get; set; } = QCARBehaviour.WorldCenterMode.FIRST_TARGET;
}

public static class QCARRuntimeUtilities {
	public static bool IsPlayMode () {
		return Application.isEditor;
	}
}

public class TargetFinder {
	public enum InitState {
		INIT_DEFAULT, INIT_RUNNING, INIT_SUCCESS, INIT_ERROR_NO_NETWORK_CONNECTION, INIT_ERROR_SERVICE_NOT_AVAILABLE
	}

	public enum UpdateState {
		UPDATE_NO_MATCH, UPDATE_NO_REQUEST, UPDATE_RESULTS_AVAILABLE, UPDATE_ERROR_AUTHORIZATION_FAILED, UPDATE_ERROR_NO_NETWORK_CONNECTION
	}

	public struct TargetSearchResult {
	}
}

public class Marker {
}

public class MultiTarget {
}
