/*
 * Mirrors the parent UIPopupList's selected value in this object's UILabel, copying it once in
 * Start and again on every change.
 */
using UnityEngine;

public class UpdateMenuItemName : MonoBehaviour
{
    private UIPopupList menu;
    private UILabel thisLabel;
    private EventDelegate changeDelegate = new EventDelegate();

    // Use this for initialization
    void Start ()
    {
        menu = transform.parent.gameObject.GetComponent<UIPopupList>();
        thisLabel = transform.gameObject.GetComponent<UILabel>();
        thisLabel.text = menu.value;
        // EventDelegate finds the method by its name, so renaming ChangeTxt breaks the update
        // without a compile error.
        changeDelegate.Set(this, "ChangeTxt");
        menu.onChange.Add(changeDelegate);
    }

    public void ChangeTxt()
    {
        if (thisLabel != null)
        {
            thisLabel.text = menu.value;
        }
    }
}
