/*
 * Declares the callbacks for cloud recognition: successful initialization, an init or update
 * error, scanning turning on or off, and each new target search result.
 */
using UnityEngine;

public interface ICloudRecoEventHandler {
	
    void OnInitialized();
    void OnInitError(TargetFinder.InitState initError);
    void OnUpdateError(TargetFinder.UpdateState updateError);  
    void OnStateChanged(bool scanning);
    void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}
