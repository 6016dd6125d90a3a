/*
 * Keeps a UI tag over each registered ball. MakeNewTag creates a tag under parentObj and records
 * the ball and tag as a pair. Each frame, Update places the tag at the ball's GUICamera viewport
 * position while the ball's renderer is visible, and hides it when the ball is not visible or has
 * been destroyed. A static Instance is set by the first RangeTags whose Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangeTags : MonoBehaviour
{
    private static RangeTags instance;
    public Camera GUICamera;
    public Camera OtherCam;
    public GameObject rangeTag;
    List<RT> flags = new List<RT>();
    public Transform parentObj;

    public static RangeTags Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    void Start()
    {
        // Later instances leave the first one in place; Instance stays null until some Start has
        // run.
        if (instance == null)
            instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (GUICamera != null && (flags != null))
        {
            foreach (RT entry in flags)
            {
                // Unity's overloaded null check also catches destroyed balls; their tags stay in
                // the list but are hidden.
                if (entry.ball != null)
                {
                    if (entry.ball.GetComponent<Renderer>().isVisible)
                    {
                        entry.tagGo.SetActive(true);
                        Vector3 viewportPosition = GUICamera.WorldToViewportPoint(entry.ball.transform.position);
                        // Viewport coordinates run from 0 to 1 and are written directly as the
                        // tag's local position under parentObj.
                        entry.tagGo.transform.localPosition = viewportPosition;
                    }
                    else
                        entry.tagGo.SetActive(false);
                }
                else
                {
                    entry.tagGo.SetActive(false);
                }
            }
        }
    }

    public void MakeNewTag(Transform ballPosition, GameObject ball)
    {
        if (GUICamera != null)
        {
            GameObject newTag = GameObject.Instantiate(rangeTag);
            newTag.transform.parent = parentObj;
            newTag.transform.localScale = Vector3.one;

            Vector3 viewportPosition = GUICamera.WorldToViewportPoint(ballPosition.position);
            newTag.transform.localPosition = viewportPosition;
            RT entry = new RT();
            entry.ball = ball;
            entry.tagGo = newTag;
            flags.Add(entry);
        }
        else
            Debug.Log("UI camera is null");
    }

    public void EnableMarkers(bool value)
    {
        parentObj.gameObject.SetActive(value);
    }

    public void SetTag(bool enabled, int shotNum)
    {
    }

    public struct RT
    {
        public GameObject ball;
        public GameObject tagGo;
        public bool enabled;
    }
}
