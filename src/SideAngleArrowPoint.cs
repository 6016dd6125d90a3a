using UnityEngine;


//Object Names
//Arrow - The Arrow that to be rotated based on if the spin is left or right of ball;
public class SideAngleArrowPoint : MonoBehaviour
{
    public UISprite arrow;

    //set the initial position of the arrow
    void Start()
    {
        arrow.transform.localEulerAngles = new Vector3(0, 0, 0);

    }
    //rotates the arrow based on if the side angel is positive (left of ball) or negative (right of ball)
    void Update()
    {
        // Polled every frame against the latest flight. A positive side value flips the arrow 180
        // degrees; zero, negative or no flight leaves it at 0.
        TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flight != null && flight.side > 0)
        {
            arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
        }

    }
}
