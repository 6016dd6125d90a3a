/*
 * Shows or hides the DebugElements after a long press: OnPress starts timing and flips the target
 * state, Update applies it once TriggerTimer seconds have passed, and OnRelease cancels.
 */
using UnityEngine;

public class UIDebugState : MonoBehaviour
{
    public GameObject[] DebugElements;
    public float TriggerTimer = 5f;

    private float timer;

    private bool StartTrigger;
    private bool MakeVisible;

    private void Update()
    {
        if (StartTrigger)
        {
            timer += Time.deltaTime;

            if (timer >= TriggerTimer)
            {
                StartTrigger = false;
                timer = 0f;
                for (int i = 0; i < DebugElements.Length; i++)
                {
                    DebugElements[i].SetActive(MakeVisible);
                }
            }
        }
    }

    public void OnPress()
    {
        StartTrigger = true;
        // This flips on every press, even a short one, so when the elements start hidden, a tap
        // followed by a held press hides them instead of showing them.
        MakeVisible = !MakeVisible;
        timer = 0f;
        Debug.Log("Press");
    }

    public void OnRelease()
    {
        StartTrigger = false;
        timer = 0f;
        Debug.Log("Release");
    }
}
