/*
 * Switches one row of a line-graph menu between a selected and an unselected look, keeping the
 * row's side and top graphs, label colours and backgrounds in step. Selected first asks the owning
 * graph to unselect every row and then applies this row's selected styling; Unselected undoes that
 * styling. The selected flag guards both methods, so a repeated call does nothing. Because the
 * flag starts true, Selected has no effect until Unselected has run once.
 */
using UnityEngine;
using System;

public class LineGraphSwingSelection : MonoBehaviour{
	public SessionRow rowData;
	public SessionGraph graphMain;
	public UILabel shotNumLabel;
	public UILabel totalYrdLabel;
	public GameObject selectedBG;
	public GameObject unselectedBg;

	public UIToggle childToggle;

	private UIWidget _highlightBG;
	private UIWidget _yrdBG;

    public bool selected=true;

    /// <summary>
    /// Falls back to the first UIToggle on this object or its children when none is assigned. The
    /// two tinted widgets are found by child name under selectedBG, so a missing or renamed child
    /// throws here.
    /// </summary>
    void Awake(){
		if (childToggle == null){
			childToggle = this.gameObject.GetComponentInChildren<UIToggle>();
		}

		_highlightBG = selectedBG.transform.FindChild("Highlight").GetComponent<UIWidget>();
		_yrdBG = selectedBG.transform.FindChild("YrdBG").GetComponent<UIWidget>();
	}

	public void SetLabels(string shotNumber, string yardAmount){
		shotNumLabel.text = shotNumber;
		// The unit suffix comes from YardsConverter for the key "YDS", so "250" becomes "250 "
		// followed by that suffix.
		totalYrdLabel.text = yardAmount + " " +YardsConverter.Instance.GetUnits("YDS");
	}

	public void Selected(){
		if (!selected){
			graphMain.UnSelectAll();
			selected = true;
			
			// Only a row whose shot label reads exactly "AVG" is tinted blue; every other row is
			// tinted green.
			bool isAverageCell = rowData.shotNum.text.Equals("AVG");


			Color32 color = (isAverageCell) ? rowData.BlueColor : rowData.GreenColor;
			
			_highlightBG.color = color;
			_yrdBG.color = color;

			// Only the z value changes, to -2 here and to -1 when unselected, which changes the
			// graphs' depth against other rows; x and y are kept.
			rowData.sideGraph.transform.localPosition = new Vector3(rowData.sideGraph.transform.localPosition.x,
			                                                        rowData.sideGraph.transform.localPosition.y,
			                                                        -2);
			
			rowData.topGraph.transform.localPosition = new Vector3(rowData.topGraph.transform.localPosition.x,
			                                                       rowData.topGraph.transform.localPosition.y,
			                                                       -2);
			
			// Called after selected is set, so the graph is given the new state.
			graphMain.LineGraphRenderColor(this, selected);
			
			shotNumLabel.color = graphMain.TrajGraphMenuSelectedColor;
			totalYrdLabel.color = graphMain.TrajGraphMenuSelectedColor;

			selectedBG.SetActive(true);
			unselectedBg.SetActive(false);

			// Still null when Awake found no UIToggle.
			if (childToggle != null){
				childToggle.value = true;
			}
		}
	}

	public void Unselected(){
		if (selected){
			selected = false;
			rowData.sideGraph.transform.localPosition = new Vector3(rowData.sideGraph.transform.localPosition.x,
			                                                        rowData.sideGraph.transform.localPosition.y,
			                                                        -1);
			
			rowData.topGraph.transform.localPosition = new Vector3(rowData.topGraph.transform.localPosition.x,
			                                                       rowData.topGraph.transform.localPosition.y,
			                                                       -1);
			
			graphMain.LineGraphRenderColor(this, selected);
			
			shotNumLabel.color = graphMain.TrajGraphMenuUnSelectedColor;
			totalYrdLabel.color = graphMain.TrajGraphMenuUnSelectedColor;
			
			unselectedBg.SetActive(true);
			selectedBG.SetActive(false);
		}
	}
}
