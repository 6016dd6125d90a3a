/*
 * Shows a list of per-green performance rows in a scrollable grid, with an optional date label.
 * The panel component creates one view object on its first Show, refills it on every Show and then
 * activates itself. Closing the panel removes the rows before hiding. The view rebuilds the grid
 * from scratch each time: it removes the rows it tracks, destroys any remaining grid children,
 * then creates one row per data entry and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetPracticePerformancePanelMenuView : MonoBehaviour
{
	public UIScrollView ScrollView;
	public UIGrid Grid;
	
	public UILabel SessionDateLabel;
	
	private TargetPracticePerformanceView _performanceView;
	
	public void Show(List<TargetGreenPerformanceData> greenPerfomanceData, string activityDate = null)
	{
		// The view is built on the first Show and reused afterwards, so later calls only refill
		// the same grid.
		if (_performanceView == null)
		{
			_performanceView = new TargetPracticePerformanceView(Grid, ScrollView, SessionDateLabel);
		}
		_performanceView.UpdatePerformance(greenPerfomanceData, activityDate);
		
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void OnCloseClicked()
	{
		_performanceView.RemoveOldPerformanceItems();
		
		Hide();
	}
	
}

public class TargetPracticePerformanceView
{
	private UIGrid _performanceItemsRootGrid;
	private UIScrollView _performanceScrollView;
	private UILabel _performancePracticeNameLabel;
	private List<TargetPracticePerformanceItemView> _performanceItems;
	
	public TargetPracticePerformanceView(UIGrid grid, UIScrollView scrollView, UILabel label = null)
	{
		_performanceItemsRootGrid = grid;
		_performanceScrollView = scrollView;
		_performancePracticeNameLabel = label;
	}
	
	public void UpdatePerformance(List<TargetGreenPerformanceData> greenPerfomanceData, string activityDate = null)
	{
		// Without a label or a date, the label keeps whatever text it already had.
		if (_performancePracticeNameLabel != null && activityDate != null)
		{
			_performancePracticeNameLabel.text = activityDate;
		}
		
		// Old rows are cleared first, so repeated calls replace the list rather than append to it.
		RemoveOldPerformanceItems();
		
		_performanceItems = new List<TargetPracticePerformanceItemView>();
		foreach(var itemData in greenPerfomanceData)
		{
			var performanceItem = TargetPracticePerformanceItemView.Create(_performanceItemsRootGrid.gameObject, _performanceScrollView);
			performanceItem.FillData(itemData);
			
			_performanceItems.Add(performanceItem);
		}
		_performanceItemsRootGrid.Reposition();
	}
	
	public void RemoveOldPerformanceItems()
	{
		if (_performanceItems != null && _performanceItems.Count > 0)
		{
			for (int i = _performanceItems.Count - 1; i > -1; i--)
			{
				var item = _performanceItems[i];
				item.Remove();
				item = null;
				_performanceItems.Remove(_performanceItems[i]);
			}
			_performanceItems.Clear();
			_performanceItems = null;
		}

		// Destroys every child still under the grid, including any not tracked in the list,
		// walking backwards by index.
		int childCount = _performanceItemsRootGrid.transform.childCount;
		for (int i = childCount - 1; i > -1; i--)
		{
			Transform child = _performanceItemsRootGrid.transform.GetChild(i);

			Object.Destroy(child.gameObject);
		}
	}
}
