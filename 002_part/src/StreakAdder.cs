/*
 * Gives every child with a MeshRenderer, and this object if it has one, its own trail prefab
 * instance, placed at that object's origin with unit local scale.
 */
using UnityEngine;

public class StreakAdder : MonoBehaviour
{
	MeshRenderer[] points;
	
	public GameObject trailPrefab;
	
	void Start()
	{
		points = gameObject.GetComponentsInChildren<MeshRenderer>();
	
		for(int i = 0; i < points.Length; i++)
		{
			GameObject trail =  Instantiate(trailPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			
			trail.transform.parent = points[i].gameObject.transform;
			trail.transform.localPosition = Vector3.zero;
			trail.transform.localScale = Vector3.one;
		}
	}
	
	void Update ()
	{
	}
}
