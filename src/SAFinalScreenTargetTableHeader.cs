/*
 * Keeps the final table's header unit captions in step with the current distance unit: the
 * left/right and short/long columns show the short unit name between a minus and a plus, and the
 * distance and dispersion columns show it in parentheses.
 */
using UnityEngine;

public class SAFinalScreenTargetTableHeader : MonoBehaviour
{
    [SerializeField]
    private UILabel TargetDistanceUnits;
    [SerializeField]
    private UILabel ShotDispersionUnits;
    [SerializeField]
    private UILabel LeftRightUnits;
    [SerializeField]
    private UILabel ShortLongUnits;

    private const string LRUnitsTemplate = "- ({0}) +";
    private const string DistanceUnitsTemplate = "({0})";

    private void Awake()
    {
        YardsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
        // Applied once right away so the captions are correct before any change event.
        OnUnitsChanged();
    }

    private void OnDestroy()
    {
        YardsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    private void OnUnitsChanged()
    {
        LeftRightUnits.text = ShortLongUnits.text = 
            string.Format(LRUnitsTemplate, YardsConverter.CurrentDistanceUnitsShort);
        TargetDistanceUnits.text = ShotDispersionUnits.text = 
            string.Format(DistanceUnitsTemplate, YardsConverter.CurrentDistanceUnitsShort);
    }
}
