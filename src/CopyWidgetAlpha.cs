/*
 * Each frame mirrors another widget's alpha onto this object's widget; LateUpdate runs after all
 * Updates, so same-frame fades are copied.
 */
using UnityEngine;

public class CopyWidgetAlpha : MonoBehaviour
{
    [SerializeField]
    private UIWidget _widget;

    private UIWidget _thisWidget;

    void Start()
    {
        _thisWidget = GetComponent<UIWidget>();
    }

    void LateUpdate()
    {
        if (_thisWidget != null && _widget != null)
            _thisWidget.alpha = _widget.alpha;
    }
}
