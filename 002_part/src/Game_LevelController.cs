/*
 * On every GameManager level-up, resets this object's TweenPosition and plays it forward again; it
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class Game_LevelController : MonoBehaviour 
{
    private TweenPosition _animation;

	// Use this for initialization
	void Start () 
    {
        _animation = GetComponent<TweenPosition>();
        GameManager.Instance.Action_LevelUp += OnLevelUp;
	}
    

    void OnDestroy()
    {
        GameManager.Instance.Action_LevelUp -= OnLevelUp;
    }

    private void OnLevelUp()
    {
        _animation.Reset();
        _animation.Play(true);
    }
	
}
