/*
 * Holds the label references for one row of the final target table, which SAFinalOverview clones
 * and fills; Height drives how the rows are stacked.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class SAFinalScreenTargetTableRow : MonoBehaviour
{
    public UILabel TargetNumber;
    public UILabel TargetDistance;
    public UILabel DistanceToPin;
    public UILabel LeftRight;
    public UILabel LongShort;
    public UILabel GreenAccuracy;
    public UILabel ShotDispersion;
    public UILabel DynamicHandicap;

    public int Width { get { return GetComponent<UIWidget>().width; } }
    public int Height { get { return GetComponent<UIWidget>().height; } }

    public void SetDynamicHandicap(string handicapString)
    {
        DynamicHandicap.text = handicapString;
        // Handicap strings beginning with a plus are coloured red, all others black.
        DynamicHandicap.color = handicapString.StartsWith("+") ? Color.red : Color.black;
    }
}
