/*
 * Keeps a label's units text in line with YardsConverter: it subscribes in Awake, refreshes on
 * every enable and on each units change, and unsubscribes in OnDestroy. The label's own current
 * text is the input to GetUnits.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UnitsLabelConverter : MonoBehaviour
{
    private UILabel _cachedLabel;

    private void Awake()
    {
        _cachedLabel = GetComponent<UILabel>();
        YardsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    void OnEnable()
    {
        OnUnitsChanged();
    }

    void OnUnitsChanged()
    {
        _cachedLabel.text = YardsConverter.Instance.GetUnits(_cachedLabel.text);
    }

    private void OnDestroy()
    {
        YardsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }
}
