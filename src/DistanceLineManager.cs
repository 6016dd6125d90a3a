using UnityEngine;

/// <summary>
/// Draws a distance line from this object to lookAtTarget: arrow at the start, endArrow at the far
/// end, square stretched between.
/// </summary>
public class DistanceLineManager : MonoBehaviour {

    public GameObject arrow;
    public GameObject square;

    private GameObject endArrow;

    private GameObject lastAttachee;
    private Vector3 lastAttacheeOffset;

    public GameObject lookAtTarget;
    float lineWidth = 0.8f;
    float segmentDepth = 1.0f;

    float tractorOffset_MPS = 0.45f; //texture offset units per second (how fast the stripes move).
    float tractorMarching; //the actual offset state variable.

    Material squareMaterial;


    // Use this for initialization
    void Start () {
		
	}
	

    void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate returns the fixed step, so the stripes scroll at a
        // steady rate per physics tick.
        float increment = tractorOffset_MPS * Time.deltaTime;

        tractorMarching -= increment;

        square.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(1, tractorMarching));
    }

    //Called from SceneSetup.cs.
    public void SetUp()
    {
        endArrow = InstantiateToParent(arrow, arrow.transform.parent.gameObject);
        // The copy is turned 180 degrees about y so it points back toward the first arrow.
        endArrow.transform.localEulerAngles = new Vector3(arrow.transform.eulerAngles.x, 180, arrow.transform.eulerAngles.z);


        squareMaterial = square.GetComponent<Renderer>().material;




        //Don't start presentations until a subject is chosen.
        arrow.SetActive(false);
        endArrow.SetActive(false);
        square.SetActive(false);
    }

    private GameObject InstantiateToParent(GameObject prefab, GameObject parent)
    {
        GameObject clone = Instantiate(prefab);
        clone.transform.parent = parent.transform;
        clone.transform.localPosition = Vector3.zero;

        return clone;
    }


    //Called from RerenderScreen.cs.
    public void Present()
    {

        // Facing the target first makes local +z run along the line, so the z offsets below
        // measure distance toward it.
        gameObject.transform.LookAt(lookAtTarget.transform);
        endArrow.transform.localPosition = Vector3.zero;

        //The vector between the two points.
        float directLength = Mathf.Abs((lookAtTarget.transform.position - endArrow.transform.position).magnitude);

        //Set x, y scales for all segments.
        arrow.transform.localScale = new Vector3(lineWidth, 1, 1);
        endArrow.transform.localScale = new Vector3(lineWidth, 1, 1);

        //Snug up to each other!
        endArrow.transform.localPosition = new Vector3(0, 0.01f, directLength - segmentDepth/2.0f );

        //The actual length and renderSquare offset.
        square.transform.localPosition = new Vector3(0, 0.01f, directLength /2.0f);

        // Arrow heads are subtracted so the strip spans only the gap, e.g. distance 10 with arrow
        // y scales 1 and 1 gives 8.
        float squareLength = directLength - ( arrow.transform.localScale.y + endArrow.transform.localScale.y );
        square.transform.localScale = new Vector3(lineWidth, squareLength, 1);


        // Tiling equals the strip length, so stripe spacing stays constant however long the line
        // is.
        squareMaterial.SetTextureScale("_MainTex", new Vector2(1, squareLength));


        //Begin presentation.
        gameObject.SetActive(true);
        arrow.SetActive(true);
        endArrow.SetActive(true);
        square.SetActive(true);
    }

    //Soft-attach: attachee must be an ancestor of THIS GameObject!!!! (Else just ignore).
    public void SoftAttach(GameObject attachee, Vector3 offset)
    {
        lastAttachee = attachee;
        lastAttacheeOffset = offset;

        ReAttach();
    }


    public void ReAttach()
    {
        transform.parent = lastAttachee.transform;
        // Parenting first makes the offset relative to the attachee.
        transform.localPosition = Vector3.zero + lastAttacheeOffset;

        //This will now be a sibling of attachee.
        transform.parent = lastAttachee.transform.parent;
    }




    public void Hide()
    {
        gameObject.SetActive(false);
        arrow.SetActive(false);

        // endArrow exists only after SetUp, so Hide may run before it.
        if (endArrow != null)
            endArrow.SetActive(false);

        square.SetActive(false);
    }

}
