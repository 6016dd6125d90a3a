/*
 * A slider row that edits an integer stored as text in the item data. UpdateItem parses that text
 * and positions the slider. OnSliderValueChanged maps the slider back to a rounded integer and
 * writes it into the data and the label. The apply button passes the item to the click action, and
 * the plus and minus buttons step the value by one through the slider.
 */
using UnityEngine;

[RequireComponent(typeof(UIEventListener))]
[RequireComponent(typeof(Collider))]
public class UICustomPopupSliderItem : UICustomPopupItemBase
{
    [SerializeField] private UISlider _slider;
    [SerializeField] private UILabel _header;
    [SerializeField] private UILabel _valueLabel;
    [SerializeField] private UIEventListener _applyButton;

    public override bool Interactable
    {
        get
        {
            return GetComponent<Collider>().enabled;
        }

        set
        {
            GetComponent<Collider>().enabled = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _applyButton.onClick = OnItemClick;
    }

    public override void UpdateItem()
    {
        if (data == null)
        {
            return;
        }

        if (data is UICustomPopupSliderItemData)
        {
            UICustomPopupSliderItemData sliderData = data as UICustomPopupSliderItemData;
            _header.text = sliderData.Header;
            // int.Parse throws if ItemValue is not a whole number.
            int itemValue = int.Parse(sliderData.ItemValue);
            _slider.value = GetSliderValue(itemValue);
            // Runs the value through the slider mapping, so the data is rewritten as the rounded
            // integer and the label matches it.
            OnSliderValueChanged();
        }
    }

    private void OnItemClick(GameObject go)
    {
        if (onClickAction != null)
        {
            onClickAction(this);
        }

        this.Widget.color = Color.white;
    }

    private int GetConvertedValue(float sliderValue)
    {
        if (data is UICustomPopupSliderItemData)
        {
            UICustomPopupSliderItemData sliderData = data as UICustomPopupSliderItemData;
            // Maps the slider's 0..1 onto MinValue..MaxValue: min 10, max 30 and slider 0.25 give
            // 10 + 20 * 0.25 = 15.
            return Mathf.RoundToInt(sliderData.MinValue + (sliderData.MaxValue - sliderData.MinValue) * sliderValue);
        }

        // Without slider data the range is 0..100.
        return Mathf.RoundToInt(sliderValue * 100);
    }

    private float GetSliderValue(int convertedValue)
    {
        if (data is UICustomPopupSliderItemData)
        {
            UICustomPopupSliderItemData sliderData = data as UICustomPopupSliderItemData;
            // The inverse of GetConvertedValue: 15 in 10..30 gives 0.25. MaxValue must differ from
            // MinValue.
            return (float)(convertedValue - sliderData.MinValue) / (sliderData.MaxValue - sliderData.MinValue);
        }

        return convertedValue * 0.01f;
    }

    public void OnSliderValueChanged()
    {
        int convertedValue = GetConvertedValue(_slider.value);
        data.ItemValue = convertedValue.ToString();
        _valueLabel.text = data.ItemValue;
    }

    public void OnIncButtonClicked()
    {
        // Only the slider moves here; the data and label change when OnSliderValueChanged runs.
        int curValue = int.Parse(data.ItemValue);
        ++curValue;
        _slider.value = GetSliderValue(curValue);
    }

    public void OnDecButtonClicked()
    {
        int curValue = int.Parse(data.ItemValue);
        --curValue;
        _slider.value = GetSliderValue(curValue);
    }
}
