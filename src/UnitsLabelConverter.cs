using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UnitsLabelConverter : MonoBehaviour
{
    private UILabel _cashedLabel;

    /// <summary>
    /// Subscribing in Awake and unsubscribing in OnDestroy means even disabled labels keep
    /// receiving unit changes.
    /// </summary>
    private void Awake()
    {
        _cashedLabel = GetComponent<UILabel>();
        YardsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    void OnEnable()
    {
        OnUnitsChanged();
    }

    void OnUnitsChanged()
    {
        _cashedLabel.text = YardsConverter.Instance.GetUnits(_cashedLabel.text);
    }

    private void OnDestroy()
    {
        YardsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }
}
