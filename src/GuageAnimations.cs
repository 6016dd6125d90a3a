using UnityEngine;


/// <summary>
/// Declares no fields or methods, so it adds no behaviour of its own; the PDF export adds it to a
/// temporary object to run its coroutines.
/// </summary>
public class GuageAnimations : MonoBehaviour {
		
}
