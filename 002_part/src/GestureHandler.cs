using UnityEngine;

public class GestureHandler : MonoBehaviour 
{
}
