/*
 * Moves its game object to the world position ForcePosition once, at Start.
 */
using UnityEngine;

public class ForceObjectPositionOnStart : MonoBehaviour {

void Start()
{
	gameObject.transform.position = ForcePosition;
}

 public Vector3 ForcePosition;
}
