/*
 * Updates the shot list's left/right and short/long header captions with the current short unit
 * name, on Awake and whenever YardsConverter reports a unit change, and unsubscribes on destroy.
 */
using UnityEngine;

public class SAPerformanceShotHeaderView : MonoBehaviour
{
    [SerializeField]
    private UILabel LeftRightUnits;
    [SerializeField]
    private UILabel ShortLongUnits;

    private const string LRUnitsTemplate = "- ({0}) +";

    private void Awake()
    {
        YardsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
        OnUnitsChanged();
    }

    private void OnDestroy()
    {
        YardsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    private void OnUnitsChanged()
    {
        LeftRightUnits.text = ShortLongUnits.text = string.Format(LRUnitsTemplate, YardsConverter.CurrentDistanceUnitsShort);
    }
}
