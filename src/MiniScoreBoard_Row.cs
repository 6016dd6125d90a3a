/*
 * Writes text into one of the row's two labels, picked by a column number counted from one.
 */
using UnityEngine;

public class MiniScoreBoard_Row : MonoBehaviour 
{
	public enum COLUMNS
	{
		ZERO = 0,
		ONE = 1,
		TWO = 2
	}
	
	public UILabel column01;
	public UILabel column02;

	public void FillInRowAtColumn(int whichColumn, string newData)
	{
		// Column 0 and anything above 2 are ignored, so ZERO never writes anything.
		if( whichColumn < 1 || whichColumn > 2 ) { return; }

		if( whichColumn == (int)COLUMNS.ONE ) { column01.text = newData; }
		if( whichColumn == (int)COLUMNS.TWO ) { column02.text = newData; }
	}
}
