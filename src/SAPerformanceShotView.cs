/*
 * Holds the label references for one shot's row in the performance list; SetDynamicHandicap
 * colours the handicap text red when it starts with a plus and black otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class SAPerformanceShotView : MonoBehaviour
{
    public UILabel ShotNumber;
    public UILabel DistanceToPin;
    public UILabel LeftRight;
    public UILabel LongShort;
    public UILabel Hit;
    public UILabel Miss;
    public UILabel DynamicHandicap;

    public int Width { get { return GetComponent<UIWidget>().width; } }
    public int Height { get { return GetComponent<UIWidget>().height; } }

    public void SetDynamicHandicap(string handicapString)
    {
        DynamicHandicap.text = handicapString;
        DynamicHandicap.color = handicapString.StartsWith("+") ? Color.red : Color.black;
    }
}
