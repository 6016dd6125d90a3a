using System.Collections.Generic;
using UnityEngine;


public class DashedCenterLine : MonoBehaviour {

    public GameObject initialAnchorPositionObj; //If anchor is enabled AND this is set, then it will move to the anchor coordinates.
    public GameObject dashedObjOrig;
    public int repeats;

    private List<GameObject> repeatList;

	void Start () {

        //Always set at same position as another (can unassign if you don't want this).
        if (initialAnchorPositionObj != null)
        {
            gameObject.transform.position = initialAnchorPositionObj.transform.position;
        }

        // Height is forced to 0.1 after any anchor copy, so the line always sits just above the
        // ground whatever the anchor's y.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0.1f, gameObject.transform.position.z);

        //Make the Dashed Line point downwards, using the center of the renderer as the center.
        dashedObjOrig.transform.localPosition = Vector3.zero;
        // Shift by half the y scale along local z so the segment starts at the pivot instead of
        // being centred on it, e.g. scale y 4 gives z 2.
        float offset = dashedObjOrig.transform.localScale.y/2.0f;
        dashedObjOrig.transform.localPosition = new Vector3(0,0,offset);

        // Allocated but never filled here; repeats is not read in this class.
        repeatList = new List<GameObject>();

    }

    // Update is called once per frame
    void Update () {
		
	}
}
