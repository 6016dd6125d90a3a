/*
 * Computes a panel's horizontal slide targets in NGUI units, treating the screen as 1536 tall and
 * as wide as the aspect ratio gives: in at half the screen width minus half the background width,
 * out at half plus that half.
 */
using UnityEngine;

//holds the position of where a panel should be when it is fully slid in and fully slid out

//object names
//background image
public class SlideInAndOutInfo : MonoBehaviour {
    [SerializeField]
    private UIWidget BGWidget;
    private int _nguiHeight, _nguiWidth;

    public Vector3 GetSlideInPosition()
    {
        // With no background widget both positions are zero, so a slide does not move the panel.
        if (BGWidget == null)
        {
            return Vector3.zero;
        }

        Vector2 nguiScreenSize = GetNguiScreenSize();
        Debug.Log("NGUI Screen size: " + nguiScreenSize);
        int nguiUIWidth = BGWidget.width;
        Debug.Log("Slide In Pos: " + new Vector3( ( ( nguiScreenSize.x / 2) - ((float)nguiUIWidth / 2)), 0 ) );
        return new Vector3( ( ( nguiScreenSize.x / 2) - ((float)nguiUIWidth / 2)), 0 );
    }

    public Vector3 GetSlideOutPosition()
    {
        if (BGWidget == null)
        {
            return Vector3.zero;
        }
        Vector2 nguiScreenSize = GetNguiScreenSize();
        Debug.Log("NGUI Screen size: " + nguiScreenSize);
        int nguiUIWidth = BGWidget.width;
        Debug.Log("Slide Out Pos: " + new Vector3( ( ( nguiScreenSize.x / 2) + ((float)nguiUIWidth / 2)), 0 ) );
        return new Vector3( ( ( nguiScreenSize.x / 2) + ((float)nguiUIWidth / 2)), 0 );
    }

    private Vector2 GetNguiScreenSize()
    {
        float aspectRatio = (float)Screen.width / Screen.height;
        int nguiHeight = 1536;
        // Example: a 16:9 screen gives (int)(1536 × 1.777…) = 2730 wide, so a 1000-wide background
        // slides in at x 865 and out at 1865.
        int nguiWidth = (int)(nguiHeight * aspectRatio);
        return new Vector2(nguiWidth, nguiHeight);
    }
}
