/*
 * Builds and fills one row of a target-practice performance list. Create instantiates the row
 * prefab under a parent and hooks it to a scroll view. FillData writes a
 * TargetGreenPerformanceData record into the row's labels and shows the picture for its field.
 * Remove destroys the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetPracticePerformanceItemView : MonoBehaviour {

	public UILabel TopLabel;
	public UILabel DistanceLabel;
	public UILabel ShotsLabel;
	public UILabel HitsLabel;
	public UILabel MissesLabel;
	public UILabel AccuracyLabel;
	
	public List<UISprite> Images;
	
	/// <summary>
	/// Throws if the prefab is missing from Resources; the row's UIDragScrollView is pointed at the
	/// given scroll view, so dragging on the row scrolls the list.
	/// </summary>
	public static TargetPracticePerformanceItemView Create(GameObject rootGameObject, UIScrollView performanceScrollView)
	{
		GameObject performanceItemPrefab = Resources.Load<GameObject>("TargetGreen/PerformanceItem");
		if(performanceItemPrefab == null)
		{
			throw new System.Exception("TargetPracticePerformanceItemView prefab not loaded");
		}
		var performanceItemGameObject = NGUITools.AddChild(rootGameObject, performanceItemPrefab);
		
		TargetPracticePerformanceItemView performanceItemView = performanceItemGameObject.GetComponent<TargetPracticePerformanceItemView>();
		
		performanceItemGameObject.GetComponent<UIDragScrollView>().scrollView = performanceScrollView;
		
		return performanceItemView;
	}
	
	public void Remove()
	{
		NGUITools.Destroy(gameObject);
	}
	
	public void FillData(TargetGreenPerformanceData greenPerfomanceData)
	{
		TopLabel.text = string.Format("TARGET: {0} / CLUB: {1}", greenPerfomanceData.FieldType, greenPerfomanceData.ClubName);
		SetCorrectImage(greenPerfomanceData.FieldType);
		DistanceLabel.text = string.Format("{0}", Mathf.RoundToInt(greenPerfomanceData.Distance));
		ShotsLabel.text = string.Format("{0}", greenPerfomanceData.Shots);
		HitsLabel.text = string.Format("{0}", greenPerfomanceData.Hits);
		MissesLabel.text = string.Format("{0}", greenPerfomanceData.Misses);
		// Accuracy is a fraction turned into a rounded percentage, e.g. 0.456 shows as 46%.
		AccuracyLabel.text = string.Format("{0}%", Mathf.RoundToInt(greenPerfomanceData.Accuracy * 100));
	}
	
	private void SetCorrectImage(TargetGreenField fieldType)
	{
		// Maps Easy1 through Hard3 to 0 through 8, the same as ToIndex; any other value falls back
		// to 0. Only the chosen image is activated, and the others are left as they are.
		int imagesIndex = 0;
		switch(fieldType)
		{
			case TargetGreenField.Easy1: imagesIndex = 0;
				break;
			case TargetGreenField.Easy2: imagesIndex = 1;
				break;
			case TargetGreenField.Easy3: imagesIndex = 2;
				break;
			case TargetGreenField.Med1: imagesIndex = 3;
				break;
			case TargetGreenField.Med2: imagesIndex = 4;
				break;
			case TargetGreenField.Med3: imagesIndex = 5;
				break;
			case TargetGreenField.Hard1: imagesIndex = 6;
				break;
			case TargetGreenField.Hard2: imagesIndex = 7;
				break;
			case TargetGreenField.Hard3: imagesIndex = 8;
				break;
		}
		
		// Throws when Images has fewer entries than the index needs, e.g. Hard3 requires at least
		// nine.
		if(imagesIndex > Images.Count - 1)
		{
			throw new System.Exception("Index of field is higher than count in field images");
		}
		
		var image = Images[imagesIndex];
		image.gameObject.SetActive(true);
	}
}
