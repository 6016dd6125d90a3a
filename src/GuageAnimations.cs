using UnityEngine;


/// <summary>
/// Declares no fields or methods, so it adds no behaviour of its own.
/// </summary>
public class GuageAnimations : MonoBehaviour {
		
}
