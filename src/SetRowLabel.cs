using UnityEngine;

/// <summary>
/// Sets the text of a club header row.
/// </summary>
public class SetRowLabel : MonoBehaviour
{
    public UILabel rowLabel;

    //sets the display text of a row
    public void SetLabel(string txt)
    {
        rowLabel.text = txt;
    }
}
