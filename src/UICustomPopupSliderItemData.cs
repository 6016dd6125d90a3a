/// <summary>
/// Popup entry for a slider: ItemValue holds the integer as text, with MinValue to MaxValue as its
/// range and Header as its caption; the second constructor copies another instance.
/// </summary>
public class UICustomPopupSliderItemData : UICustomPopupItemData
{
    public string Header;
    public int MinValue;
    public int MaxValue;

    public UICustomPopupSliderItemData(int itemValue, int minValue, int maxValue, string header): 
        base(itemValue.ToString())
    {
        MinValue = minValue;
        MaxValue = maxValue;
        Header = header;
    }

    public UICustomPopupSliderItemData(UICustomPopupSliderItemData data) : base(data.ItemValue)
    {
        MinValue = data.MinValue;
        MaxValue = data.MaxValue;
        Header = data.Header;
    }
}
