using UnityEngine;

//Object Names
//"Bar Chart Button" - the button to slide "Graph" and "Stats" over to reveal "Bar Chart" and "Excel Download" to the side;
//"Graph Panel" - the panel that slides out to reveal (and also is the panel that has the line graphs in it) 
//"Excel Panel" = the panel that slides in to show (and is also the panel that has the excel docs in it)
//"Graph Hedear" - the panel that has the club select hader, a left and right click button to move through the clubs;
//"Line Graph Stats Panel" - the second half of the "graph" panel that holes the stat rows;


public class SessionHistoryAnimation : MonoBehaviour
{
    public float graphIn;
    public float graphOut;
    public float excelIn;
    public float excelOut;
    public float headerIn;
    public float headerOut;
    public GameObject graphButton;
    public GameObject excelButton;
    public GameObject graphPanel;
    public GameObject excelPanel;
    public GameObject headerPanel;
    public GameObject graphStatsPanel;
    /// <summary>
    /// Shows the graph view by sliding the graph and header panels to their "in" x and the excel
    /// panel to its "out" x over 0.5 s. Only x changes; y and z keep the panels' current world
    /// position.
    /// </summary>
    public void TransitionToGraph()
    {
        excelButton.SetActive(false);
        iTween.MoveTo(graphPanel, new Vector3(graphIn, graphPanel.transform.position.y, graphPanel.transform.position.z), 0.5f);
        iTween.MoveTo(excelPanel, new Vector3(excelOut,excelPanel.transform.position.y, excelPanel.transform.position.z),0.5f);
        iTween.MoveTo(headerPanel, new Vector3(headerIn, headerPanel.transform.position.y, headerPanel.transform.position.z), 0.5f);
        graphStatsPanel.SetActive(true);

    }
    /// <summary>
    /// Shows the excel view. This is the mirror of TransitionToGraph, and the stat rows are hidden
    /// before the panels start moving.
    /// </summary>
    public void TransitionToExcel()
    {
        excelButton.SetActive(true);
        graphStatsPanel.SetActive(false);
        iTween.MoveTo(graphPanel, new Vector3(graphOut, graphPanel.transform.position.y, graphPanel.transform.position.z), 0.5f);
        iTween.MoveTo(excelPanel, new Vector3(excelIn,excelPanel.transform.position.y, excelPanel.transform.position.z), 0.5f);
        iTween.MoveTo(headerPanel, new Vector3(headerOut, headerPanel.transform.position.y, headerPanel.transform.position.z), 0.5f);
        
    }
}
