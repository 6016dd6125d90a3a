/*
 * Spins its object about Z at RotationSpeedMultiplier degrees per second, 200 by default.
 */
using UnityEngine;

public class UIStatusRotateForever : MonoBehaviour {
    public int RotationSpeedMultiplier = 200;
    
	void Update () {
	    if (gameObject.activeSelf) {
	        transform.Rotate(0, 0, RotationSpeedMultiplier*Time.deltaTime);
	    }
	}
}
