/*
 * Exit panel with new-game, repeat and exit buttons; callers attach click handlers through the
 * setters and call Show with button captions.
 */
using UnityEngine;

public class GameExitPanelView : MonoBehaviour
{
    [SerializeField]
    private UIEventListener _newGameButton;
    [SerializeField]
    private UIEventListener _repeatGameButton;
    [SerializeField]
    private UIEventListener _exitButton;

    /// <summary>
    /// Each setter replaces the button's onClick rather than adding to it.
    /// </summary>
    public UIEventListener.VoidDelegate OnNewGameClick { set { _newGameButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnRepeatGameClick { set { _repeatGameButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnExitClick { set { _exitButton.onClick = value;} }

    public void Show(string newGameButtonText, string repeatGameButtonText, string exitButtonText = "EXIT")
    {
        // Captions are set before activation so the panel never shows stale text.
        UpdateButtonsText(newGameButtonText, repeatGameButtonText, exitButtonText);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void UpdateButtonsText(string newGameButtonText, string repeatGameButtonText, string exitButtonText)
    {
        // Each button needs a child named "Label" with a UILabel; otherwise FindChild returns null
        // and the call throws.
        _newGameButton.transform.FindChild("Label").GetComponent<UILabel>().text = newGameButtonText;
        _repeatGameButton.transform.FindChild("Label").GetComponent<UILabel>().text = repeatGameButtonText;
        _exitButton.transform.FindChild("Label").GetComponent<UILabel>().text = exitButtonText;
    }
}
