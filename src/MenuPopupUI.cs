/*
 * Builds a popup with header and content text and a set of buttons created at runtime from a
 * Resources prefab. Show must run first because it creates the list that CreateButton appends to
 * and Hide drains. Hide clears each button's onClick, destroys it and then deactivates the popup.
 * RunActionAfterDelay runs a callback later through a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MenuPopupUI : MonoBehaviour
{
    /// <summary>
    /// This is the Resources path of the button prefab, loaded again for every button; the prefab's
    /// first child needs a UILabel and its root a UIEventListener, otherwise CreateButton throws.
    /// </summary>
    [SerializeField]
    private string _pathToButton;

    [SerializeField]
    public UILabel HeaderLabel;

    [SerializeField]
    public UILabel ContentLabel;

    [SerializeField]
    public UIGrid Grid;

    private List<UnityEngine.GameObject> _buttons;

    public void RunActionAfterDelay(System.Action action, float delay)
    {
        StartCoroutine(InvokeAfterDelay(action, delay));
    }

    /// <summary>
    /// Deactivating the GameObject, as Hide does, stops this coroutine, so an action still waiting
    /// is dropped rather than run later.
    /// </summary>
    private IEnumerator InvokeAfterDelay(System.Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    public void Show()
    {
        _buttons = new List<UnityEngine.GameObject>();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // The loop walks backwards so RemoveAt never shifts an entry not yet visited; Destroy
        // takes effect later in the frame, so onClick is cleared first to stop a click in the
        // meantime from running the handler.
        for (int i = _buttons.Count - 1; i >= 0; i--)
        {
            UnityEngine.GameObject currentGameObject = _buttons[i];
            UIEventListener eventListener = currentGameObject.GetComponent<UIEventListener>();
            eventListener.onClick = null;
            NGUITools.Destroy(currentGameObject);
            _buttons.RemoveAt(i);
        }

        gameObject.SetActive(false);

        foreach (UnityEngine.GameObject button in _buttons)
        {
            UnityEngine.Object.Destroy(button);
        }
    }

    public void FillLabels(string header, string content)
    {
        HeaderLabel.text = header;
        ContentLabel.text = content;
    }

    public void CreateButtons(List<MenuPopupData.MenuPopupButton> buttons, System.Action hidePopupHandler)
    {
        // A null list gives the single default OK button wired to hidePopupHandler. An empty list
        // creates no buttons at all; each listed button runs its own handler and then hides the
        // popup.
        if (buttons == null)
        {
            CreateOkButton(hidePopupHandler);
            return;
        }

        foreach (MenuPopupData.MenuPopupButton currentButton in buttons)
        {
            // Delegate + puts ButtonHandler first and hidePopupHandler second; a null
            // ButtonHandler leaves just the hide handler.
            CreateButton(currentButton.ButtonHeader, currentButton.ButtonHandler + hidePopupHandler);
        }
    }

    private void CreateOkButton(System.Action hidePopupHandler)
    {
        CreateButton("OK", hidePopupHandler);
    }

    private void CreateButton(string header, System.Action action)
    {
        UnityEngine.GameObject buttonPrefab = Resources.Load<UnityEngine.GameObject>(_pathToButton);
        if (buttonPrefab == null)
        {
            throw new System.Exception("MenuPopupUI::CreateButton");
        }

        UnityEngine.GameObject newButton = NGUITools.AddChild(Grid.gameObject, buttonPrefab);
        UILabel newButtonLabel = newButton.transform.GetChild(0).GetComponent<UILabel>();
        if (newButtonLabel == null)
        {
            throw new System.Exception("MenuPopUI::CreateButton label not found");
        }

        newButtonLabel.text = header;

        UIEventListener newButtonListener = newButton.GetComponent<UIEventListener>();
        if (newButtonListener == null)
        {
            throw new System.Exception("MenuPopUI::CreateButton eventListener not found");
        }

        newButtonListener.onClick += (UnityEngine.GameObject go) =>
        {
            action?.Invoke();
        };

        // This asks the grid to lay out its children again on its next update so the new button
        // gets positioned.
        Grid.repositionNow = true;
        _buttons.Add(newButton);
    }
}
