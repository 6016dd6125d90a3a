/*
 * Slides HUD panels in from the right by placing each at a start x and springing it to a held x
 * with strength 10.
 */
using UnityEngine;

public class HUD_Animator : MonoBehaviour {

    public GameObject pauseMenu;
    public GameObject settingsMenu;
    public GameObject sessionHistory;

    float MOVE_STRENGTH = 10.0f;

    void turnOffMenu(SpringPosition sp)
    {
    }

    //Summary: transitions the pause menu into the held position. This also moves it on a spring.
    void TransitionInPauseMenu(GameObject go)
    {
        // Snapping to x 650 first makes the spring start from the same place each time, then it
        // moves to -400.
        pauseMenu.transform.localPosition = new Vector3(650, 0, 0);

        SpringPosition.Begin(pauseMenu, new Vector3(-400, 0, 0), MOVE_STRENGTH);
    }

    void TransitionOutPauseMenu()
    {
    }

    void TransitionInSettingsMenu(GameObject go)
    {
        settingsMenu.transform.localPosition = new Vector3(650, 0, 0);

        SpringPosition.Begin(settingsMenu, new Vector3(-300, 0, 0), MOVE_STRENGTH);
    }

    void TransitionOutSettingsMenu()
    {
    }

    void TransitionInSessionHistory(GameObject go)
    {
        // Session history starts further right, at 2048, and settles at 0.
        sessionHistory.transform.localPosition = new Vector3(2048, 0, 0);

        SpringPosition.Begin(sessionHistory, new Vector3(0, 0, 0), MOVE_STRENGTH);
    }

    void TransitionOutSessionHistory()
    {
    }
}
