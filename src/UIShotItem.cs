using UnityEngine;

public class UIShotItem : MonoBehaviour 
{
	public UILabel shotNumber;
	public UILabel score;
	public GameObject bestShotHighlight;
	public GameObject rightDivider;
	public GameObject background;

	/// <summary>
	/// Mark this shot as the best (for the entire round).
	/// </summary>
	public void MarkBestShot () 
	{
        // Only ever turns the highlight on; nothing here clears it, so reused items keep it.
        bestShotHighlight.SetActive(true);
    }

	/// <summary>
	/// Shows the right divider.
	/// </summary>
	public void EnableRightDivider () 
	{
		// The divider is optional on the prefab, so a missing one is skipped rather than throwing.
		if (rightDivider != null)
        {
            rightDivider.SetActive(true);
        }
    }
}
