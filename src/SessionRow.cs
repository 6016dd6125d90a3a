using UnityEngine;
using System;

/// <summary>
/// this class contains all of the data to be displayed in a row in the front end
/// - has functions to display all data to the row
/// </summary>


//Obecjt Names
//Side Spin Label - the label that shows the side spin stat
//flight data - the reference tot he struct that holds the flight data
//Total - the label that shows total yards travelled
//shotnum - the label to show the number the swing is in the list
//Pti - the value in the flight data that is the smash fractor but displayed differently
//Shot Handedness 0 the label that shows if the shot was hit lefty or righty

public class SessionRow : MonoBehaviour
{
    // reference to the session that this row is representing
    public TFlightData flightData;
    /// <summary>
    /// Text colors for a selected row.
    /// </summary>
    public readonly Color32 BlueColor = new Color32(0, 185, 247, 255);
    public readonly Color32 GreenColor = new Color32(138, 196, 0, 255);

    //rows labels
    public UILabel shotNum;
    public UIEventListener deleteButton;
    public UILabel ballSpeedLabel;
    public UILabel clubSpeedLabel;
    public UILabel launchAngleLabel;
    public UILabel sideAngleLabel;
    public UILabel backSpinLabel;
    public UILabel sideSpinLabel;
    public UILabel offlineLabel;
    public UILabel carryLabel;
    public UILabel rollLabel;
    public UILabel totalLabel;
    public UILabel flightLabel;
    public UILabel descentLabel;
    public UILabel heightLabel;
    public UILabel ptiLabel;
    public UILabel shotHandnessLabel;

    //reference to the parent session graph class
    public SessionGraph parentGraph;

    //refernce to the graphs that are created when row is selected
    public GameObject topGraph;
    public GameObject sideGraph;

    //the initial row colors the two colors that alternate 
    public Color evenRowColor;
    public Color oddRowColor;
    private UISprite[] rowBackgrounds;
    public GameObject backgroundParent;
    /// fills the row labels from the flight data and stores the data on the row
    public void SetLabels(TFlightData data, String shot)
    {
        float back = data.backSpin;
        float side = data.sideSpin;
        if (PauseSettings.instance != null)
        {
            // With the side spin toggle off, the back spin and side spin columns show total spin
            // and spin axis instead. Without PauseSettings, back spin and side spin are always
            // shown.
            back = (PauseSettings.instance.sideSpinToggle.value) ? data.backSpin : data.totalSpin;
            side = (PauseSettings.instance.sideSpinToggle.value) ? data.sideSpin : data.spinAxis;
        }

        ballSpeedLabel.text = ClampFloatToString(data.totalSpeedMPH);
        clubSpeedLabel.text = ClampFloatToString(data.clubSpeed);
        launchAngleLabel.text = data.launchAngle.ToString("0.0");
        sideAngleLabel.text = data.side.ToString("0.0");
        backSpinLabel.text = ClampFloatToString(back);
        sideSpinLabel.text = ClampFloatToString(side);
        offlineLabel.text = ClampFloatToString(data.offline);
        carryLabel.text = ClampFloatToString(data.carry);
        rollLabel.text = ClampFloatToString(data.roll);
        flightLabel.text = data.travelTime.ToString("F1");
        descentLabel.text = ClampFloatToString(data.descentAngle);
        heightLabel.text = ClampFloatToString(data.maxHeight);
        ptiLabel.text = data.smashFactor.ToString("0.00");
        // Total is the sum of the already rounded carry and roll labels. For example, 150.6 and
        // 10.4 give 151 + 10 = 161. Int32.Parse relies on those labels holding whole numbers from
        // ClampFloatToString.
        totalLabel.text = ((Int32.Parse(carryLabel.text) +
                            Int32.Parse(rollLabel.text)).ToString());
        shotNum.text = shot;

        flightData = data;
    }

    /// <summary>
    /// Session Row Sets labels with the option to set colors and edit the units displayed
    /// </summary>
    public void SetLabels(TFlightData data, String shot, int rowNumber)
    {
        float back = data.backSpin;
        float side = data.sideSpin;
        if (PauseSettings.instance != null)
        {
            back = (PauseSettings.instance.sideSpinToggle.value) ? data.backSpin : data.totalSpin;
            side = (PauseSettings.instance.sideSpinToggle.value) ? data.sideSpin : data.spinAxis;
        }

        ballSpeedLabel.text = ClampFloatToString(YardsConverter.Instance.GetSpeed(data.totalSpeedMPH));
        clubSpeedLabel.text = ClampFloatToString(YardsConverter.Instance.GetSpeed(data.clubSpeed));
        launchAngleLabel.text = data.launchAngle.ToString("0.0");
        sideAngleLabel.text = data.side.ToString("0.0");
        backSpinLabel.text = ClampFloatToString(back);
        sideSpinLabel.text = ClampFloatToString(side);
        offlineLabel.text = ClampFloatToString(YardsConverter.Instance.GetDistance(data.offline));
        carryLabel.text = ClampFloatToString(YardsConverter.Instance.GetDistance(data.carry));
        rollLabel.text = ClampFloatToString(YardsConverter.Instance.GetDistance(data.roll));
        flightLabel.text = data.travelTime.ToString("F1");
        descentLabel.text = ClampFloatToString(data.descentAngle);
        heightLabel.text = ClampFloatToString(YardsConverter.Instance.GetDistance(data.maxHeight));
        ptiLabel.text = data.smashFactor.ToString("0.00");
        totalLabel.text = ((Int32.Parse(carryLabel.text) +
                            Int32.Parse(rollLabel.text)).ToString());
        shotHandnessLabel.text = (data.isLefty) ? "L" : "R";
        shotNum.text = shot;
        flightData = data;

        // Background colors alternate by row index, starting with evenRowColor for row 0.
        if (rowNumber % 2 == 0)
        {
            SetColor(rowBackgrounds, evenRowColor);
        }
        else
        {
            SetColor(rowBackgrounds, oddRowColor);
        }
    }
    public static string ClampFloatToString(float num)
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        return Mathf.RoundToInt(num).ToString();
    }
    private void SetColor(UISprite[] rows, Color color)
    {
        // The color is applied to every UIWidget under backgroundParent, inactive ones included.
        UIWidget[] widgets = backgroundParent.GetComponentsInChildren<UIWidget>(true);

        foreach(UIWidget widget in widgets)
        {
            widget.color = color;
        }
    }
    //functions to color the text in a selected row to be green or blue
    public void SetWhiteTextColor()
    {
        ballSpeedLabel.color = Color.white;
        clubSpeedLabel.color = Color.white;
        launchAngleLabel.color = Color.white;
        sideAngleLabel.color = Color.white;
        backSpinLabel.color = Color.white;
        sideSpinLabel.color = Color.white;
        offlineLabel.color = Color.white;
        carryLabel.color = Color.white;
        rollLabel.color = Color.white;
        totalLabel.color = Color.white;
        shotNum.color = Color.white;
        flightLabel.color = Color.white;
        descentLabel.color = Color.white;
        heightLabel.color = Color.white;
        ptiLabel.color = Color.white;
    }
    public void SetBlueTextColor()
    {
        Color32 blue = BlueColor;
        ballSpeedLabel.color = blue;
        clubSpeedLabel.color = blue;
        launchAngleLabel.color = blue;
        sideAngleLabel.color = blue;
        backSpinLabel.color = blue;
        sideSpinLabel.color = blue;
        offlineLabel.color = blue;
        carryLabel.color = blue;
        rollLabel.color = blue;
        totalLabel.color = blue;
        shotNum.color = blue;
        flightLabel.color = blue;
        descentLabel.color = blue;
        heightLabel.color = blue;
        ptiLabel.color = blue;
    }

    //creates the graphs or shows the graphs based on the row threstholds
    //called when row is select via buttons 
    public void SessionSelected()
    {
        //check if the average row was pressed as average is handled differently 
        bool avgRow = shotNum.text.Equals("AVG");

        //dont create new graphs if they already exist just set them active
        if (topGraph != null && sideGraph != null)
        {
            topGraph.SetActive(true);
            sideGraph.SetActive(true);
        }
        else if (flightData != null) //if graphs are null create new ones and pass latest data the the graph scripts
        {
            // Graphs are created only once per row; later selections just reactivate them. A row
            // without flight data gets no graphs.
            topGraph = parentGraph.AddTopLineGraphToRow(this.flightData, avgRow);
            sideGraph = parentGraph.AddSideLineGraphToRow(this.flightData, avgRow);
        }

        //tell the session graph that this row was selected so to add graph to array
        parentGraph.SessionSelected(this);
    }

    //deactivtes the graphs by setting them inactive
    public void DeSelectrow()
    {
        if (topGraph != null && sideGraph != null)
        {
            topGraph.SetActive(false);
            sideGraph.SetActive(false);
        }
        // The session graph is told of the deselection even when this row never created graphs.
        parentGraph.SessionDeselected(this);
    }
}
