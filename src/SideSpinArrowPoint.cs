using UnityEngine;

//object names
//ball Arrow - the arrow that by side spin should be on the ball icon
//arrow - the arrow under the label icon that indicates which way the side spin is going
public class SideSpinArrowPoint : MonoBehaviour
{
    public GameObject label;
    public GameObject ballArrow;
    public GameObject arrow;

    //the different positions and rotation the arrows need to be set to
    public float arrowLeftXPos;
    public float arrowRightXPos;
    public float ballArrowLeftXPos;
    public float ballArrowRightXPos;
    public float labelLeftXPos;
    public float labelRightXPos;

    //set the initial arrow rotation;
    void Start()
    {
        arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    //based on if the side spin is negative or positive, set the x position of the three different arrows accordingley
    void Update()
    {
        // Polled every frame. Zero side spin, or no flight yet, is treated as left spin.
        TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flight != null && flight.sideSpin > 0)
        {
            RightSpin();
        }
        else
        {
            LeftSpin();
        }
    }
    //set the three different arrows to line up with where they should be relative to the ball. 
    void RightSpin()
    {
        arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        ballArrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        // For right spin, the label and ball arrow take their left x positions while the
        // under-label arrow takes its right x. Each element moves opposite to the others.
        label.transform.localPosition = new Vector3(labelLeftXPos, label.transform.localPosition.y, label.transform.localPosition.z);
        arrow.transform.localPosition = new Vector3(arrowRightXPos, arrow.transform.localPosition.y, arrow.transform.localPosition.z);
        ballArrow.transform.localPosition = new Vector3(ballArrowLeftXPos, ballArrow.transform.localPosition.y, ballArrow.transform.localPosition.z);
    }
    //set the three different arrows to line up with where they should be relative to the ball in the opposite way of right spin. 
    void LeftSpin()
    {
        arrow.transform.localEulerAngles = new Vector3(0, 0,0);
        ballArrow.transform.localEulerAngles = new Vector3(0, 0, 0);
        // For left spin, the label and ball arrow take their right x positions while the
        // under-label arrow takes its left x.
        label.transform.localPosition = new Vector3(labelRightXPos, label.transform.localPosition.y, label.transform.localPosition.z);
        arrow.transform.localPosition = new Vector3(arrowLeftXPos, arrow.transform.localPosition.y, arrow.transform.localPosition.z);
        ballArrow.transform.localPosition = new Vector3(ballArrowRightXPos, ballArrow.transform.localPosition.y, ballArrow.transform.localPosition.z);
    }
}
