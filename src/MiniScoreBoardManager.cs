using UnityEngine;
using System.Collections.Generic;

public class MiniScoreBoardManager : MonoBehaviour
{
	
    private const string spHeader = "MY TOP 3 SCORES";
    private const string spHeaderColumn01 = "DATE";
    private const string spHeaderColumn02 = "SCORE";

	private const string mpHeader = "LEADERBOARD";
    private const string mpHeaderColumn01 = "PLAYER NAME";
    private const string mpHeaderColumn02 = "SCORE";
	
	public UILabel headerLabel;
	public MiniScoreBoard_Row headerRow;
	public MiniScoreBoard_Row row01;
	public MiniScoreBoard_Row row02;
	public MiniScoreBoard_Row row03;
	public GameObject parentObject;
	
	private List<MiniScoreBoard_Row> miniScoreBoardRows;
	
	/// <summary>
	/// Must run before UpdateDataRow, which reads the row list built here and throws on null
	/// otherwise.
	/// </summary>
	public void SetUp(bool isSinglePlayer)
	{
		// fill in the list of rows
		miniScoreBoardRows = new List<MiniScoreBoard_Row>();
		// List order sets the row index: row01 is index 0, row03 is index 2.
		miniScoreBoardRows.Add(row01);
		miniScoreBoardRows.Add(row02);
		miniScoreBoardRows.Add(row03);
		
		if( isSinglePlayer == true )
		{
			// call it scores
			headerLabel.text = spHeader;
            // Header columns are numbered from one, matching MiniScoreBoard_Row.
            UpdateHeaderRow(1, spHeaderColumn01);
            UpdateHeaderRow(2, spHeaderColumn02);
		}
		else
		{
			// call it leader board
			headerLabel.text = mpHeader;
            UpdateHeaderRow(1, mpHeaderColumn01);
            UpdateHeaderRow(2, mpHeaderColumn02);
		}
		
		// inialize all data in the rows to be blank
		foreach (MiniScoreBoard_Row row in miniScoreBoardRows)
		{
			// Rows are blanked on every SetUp so old scores from another mode never show.
			row.FillInRowAtColumn(1, string.Empty);
			row.FillInRowAtColumn(2, string.Empty);
		}
	}
	
	private void UpdateHeaderRow(int whichColumn, string newData)
	{
		headerRow.FillInRowAtColumn(whichColumn, newData);
	}

	/// <summary>
	/// Updates the data row.
	/// </summary>
	/// <param name='whichRow'>
	/// Which row, starting at zero.
	/// </param>
	/// <param name='whichColumn'>
	/// Which column, starting at one.
	/// </param>
	/// <param name='newData'>
	/// String to be set.
	/// </param>
	public void UpdateDataRow(int whichRow, int whichColumn, string newData)
	{
		// Out-of-range rows are ignored silently; with three rows only 0 to 2 are written.
		if( whichRow < 0 || whichRow >= miniScoreBoardRows.Count ) { return; }
		
		miniScoreBoardRows[whichRow].FillInRowAtColumn(whichColumn, newData);
	}
	
	public void Display(bool display)
	{
		parentObject.SetActive(display);
	}
}
