/*
 * Toggles an assigned UI object on or off from the boolean passed to Setup, reached through the
 * static Instance that Awake sets.
 */
using UnityEngine;

public class AlignmentModeNotificationUI : MonoBehaviour
{
    public static AlignmentModeNotificationUI Instance;

    [SerializeField]
    private GameObject UiGameObject;

    private void Awake()
    {
        Instance = this;
        // Starts hidden until Setup(true) is called.
        Hide();
    }

    public void Setup(bool status)
    {
        if (status)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    private void Show()
    {
        UiGameObject.SetActive(true);
    }

    private void Hide()
    {
        UiGameObject.SetActive(false);
    }
}
