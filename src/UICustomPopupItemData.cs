/// <summary>
/// Wraps the single string value carried by one custom popup row.
/// </summary>
public class UICustomPopupItemData
{
    public string ItemValue;

    public UICustomPopupItemData(string item)
    {
        ItemValue = item;
    }
}
