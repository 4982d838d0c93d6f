/*
 * Makes the object trail the camera's rotation. Start leaves an empty proxy at its pose, parented
 * to the main camera, and moves the object under root; each Update then turns it 30% of the way
 * toward the proxy.
 */
using UnityEngine;

public class Drag_Effect : MonoBehaviour 
{
    [SerializeField] private GameObject root;
    
    private GameObject clone_GameObject;
	
    // Use this for initialization
    private void Start()
    {
        clone_GameObject = new GameObject();
        clone_GameObject.transform.position = transform.position;
        clone_GameObject.transform.parent = Camera.mainCamera.transform;
        clone_GameObject.transform.rotation = transform.rotation;
        transform.parent = root.transform;
    }

    private void Update()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, clone_GameObject.transform.rotation, .3f);
    }
}
