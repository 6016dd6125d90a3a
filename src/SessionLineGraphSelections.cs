using UnityEngine;
using System.Collections.Generic;

//session history 
//uses the parent struct to sort though the data to create "club selection" and "swing selection" rows
//also handles passing the selected club graph data to the LineGraphPointDisplay script

//Object NAmes
//"Row Panel" - the panel that holds each row of data
//"Line Graph Height-Side Panel" - the panel that the stat rows should be shifted over for
public class SessionLineGraphSelections : MonoBehaviour
{

    public GameObject clubRow;
    public GameObject swingrow;
    public GameObject bottomShadow;
    public GameObject rowPanel;
    public float clubRowHieght; //the hieght of a club row to determine the shfting of swing rows after a club row  
    public float swingRowHieght; //the hieght of a swing row to dtermine the the shifting of each swing row

    private float endHeight; //the end position of the last row created (to determine shadow position and should starting position)
    private List<GameObject> rows = new List<GameObject>(); // the storage list of created rows to destroy them later
    private List<LineGraphSwingSelection> currentSelection = new List<LineGraphSwingSelection>(); //the storage list of swing rows to be able to deactivate them when one or more is currently activated
    private List<SessionDataSort> sortedData = new List<SessionDataSort>(); //the storage list of serted flight data

    //Creates rows and adds to the panel
    public void OpenGraph(SessionRow[] selections)
    {
        // Only the first selection is checked for flight data. If it passes, grouped rows are
        // built; otherwise a single "SELECT SHOT" placeholder row and a shadow are shown.
        if (selections.Length > 0 && selections[0].flightData != null)
        {
            //sort the data
            SortData(selections);

            //iterate though the sorted data to add the club rows then iterate though that data to create a row for each swing
            foreach (SessionDataSort data in sortedData)
            {
                // The club row goes at the current endHeight, which then drops by clubRowHieght so
                // this club's swing rows start below it.
                AddClubRow(data.clubLabel);

                AddSelectionRow(data);
            }

            //add the bottom shadow at the end after all the swing rows have been made
            GameObject shadow = Instantiate(bottomShadow);
            shadow.transform.parent = rowPanel.transform;
            // By now endHeight sits below the last swing row, so the shadow closes off the list.
            shadow.transform.localPosition = new Vector3(0, endHeight, 0);
            shadow.transform.localScale = Vector3.one;

            rows.Add(shadow);
        }
        else
        {
            GameObject rowClubSelect = Instantiate(clubRow);
            rowClubSelect.transform.parent = rowPanel.transform;
            rowClubSelect.transform.localPosition = Vector3.zero;
            rowClubSelect.transform.localScale = Vector3.one;
            rowClubSelect.GetComponent<SetRowLabel>().SetLabel("SELECT SHOT");

            rows.Add(rowClubSelect);

            //add the bottom shadow at the end after all the swing rows have been made
            GameObject shadow = Instantiate(bottomShadow);
            shadow.transform.parent = rowPanel.transform;
            // The placeholder sits at zero, so the shadow goes one swing row height below it.
            shadow.transform.localPosition = new Vector3(0, -swingRowHieght, 0);
            shadow.transform.localScale = Vector3.one;

            rows.Add(shadow);
        }
    }

    //generic function to add a club row to the row list and change its display text;
    //created mainly to have better readability in code. 
    void AddClubRow(string name)
    {
        // Each club row is placed at endHeight and added to row so CloseGraph can destroy it.
        GameObject rowClub = Instantiate(clubRow);
        rowClub.transform.parent = rowPanel.transform;
        rowClub.transform.localPosition = new Vector3(0, endHeight, 0);
        rowClub.transform.localScale = Vector3.one;
        rowClub.GetComponent<SetRowLabel>().SetLabel(name);

        rows.Add(rowClub);

        //keep track how much clubrowhieght to make shift in swing rows
        endHeight -= clubRowHieght;
    }

    //creates the swing rows based on a sorted struct of data. sets there labes and starting position
    void AddSelectionRow(SessionDataSort data)
    {
        int dataPosition = 0;
        foreach (SessionRow swing in data.dataListSessionRow)
        {
            GameObject swingRow = Instantiate(swingrow);
            swingRow.transform.parent = rowPanel.transform;
            // Row n of a group sits n swing heights below endHeight. For example, with endHeight
            // -40 and a height of 30, the rows go at -40, -70 and -100.
            swingRow.transform.localPosition = new Vector3(0, -(swingRowHieght * dataPosition) + endHeight, 0);
            swingRow.transform.localScale = Vector3.one;

            rows.Add(swingRow);

            LineGraphSwingSelection selection = swingRow.GetComponent<LineGraphSwingSelection>();
            selection.SetLabels(swing.shotNum.text, swing.totalLabel.text);
            selection.rowData = swing;

            // currentSelection collects rows from every group, so index 0 below is always the
            // first swing of the first group.
            currentSelection.Add(selection);
            selection.Unselected();

            dataPosition++;
        }

        //sets the first stat row selected by default
        currentSelection[0].Selected();

        //keep track how much swingrowhieght to make shift with next club row
        endHeight -= (swingRowHieght * dataPosition);
    }

    //sets all swing selections to false
    public void UnSelectAll()
    {
        foreach (LineGraphSwingSelection selection in currentSelection)
        {
            selection.Unselected();
        }
    }

    //destroys the created rows and clears the data storage
    public void CloseGraph()
    {
        foreach (GameObject rowObject in rows)
        {
            // Rows are destroyed immediately, so they are gone before a rebuild in the same frame.
            DestroyImmediate(rowObject);
        }
        rows.Clear();
        sortedData.Clear();
        currentSelection.Clear();
        // Resetting endHeight makes the next OpenGraph start placing rows at the top again.
        endHeight = 0;
    }

    /// <summary>
    /// Takes the selection and finds the club then creates a struct of data based on the name of the club
    /// </summary>
    private void SortData(SessionRow[] selections)
    {
        // First pass: one group per distinct clubName, in first-seen order, matched by exact
        // string equality.
        for (int i = 0; i < selections.Length; i++)
        {
           

            bool create = false; //used to determine if the program should create a new struct.
                                 //if list is empty - create new stuct before adding.
            if (sortedData.Count == 0)
            {
                SessionDataSort group = new SessionDataSort(selections[i].flightData.clubName, selections[i].flightData); //creates a new struct of data with the club name
                sortedData.Add(group); //adds new struct to the storage list
            }
            else
            {
                foreach (SessionDataSort group in sortedData)
                {
                    //if data sort list name match the selection name - add the swing to the club group list (struct)
                    if (group.clubLabel.Equals(selections[i].flightData.clubName))
                    {
                        group.dataListTFlightData.Add(selections[i].flightData);
                        create = false;
                        break; //no need to keep going with a enumerable list if already found match
                    }
                    else
                    {
                        //if does not have a match - start prep to create a new struct and add selection
                        create = true;
                    }
                }

                //if a struct for the club has not been made yet - create a new strct based on the club
                if (create)
                {
                    SessionDataSort group = new SessionDataSort(selections[i].flightData.clubName, selections[i].flightData); //creates a new struct of data with the club name
                    sortedData.Add(group);
                    create = false;
                }
            }
        }

        //add the swing row selection to there appropiate club labels (Struct then Struct List) (must be done after all structs are created)
        for(int j = 0; j < selections.Length;j++)
        {
            //iterate though sorted data to add the data to the the right club label and keep them together
            foreach (SessionDataSort group in sortedData)
            {
                //if data sort list name match the selection name - add the swing to the club group list (struct)
                if (selections[j].flightData.clubName == group.clubLabel)
                {
                    group.dataListSessionRow.Add(selections[j]);
                }
            }
        }

    }
}
