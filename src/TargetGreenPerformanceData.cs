/// <summary>
/// Identifies nine target fields in three difficulty tiers, numbered 201 to 209, and records shot
/// statistics per field. ToIndex subtracts Easy1's value, so Easy1 maps to 0 and Hard3 to 8.
/// ToString lays out every statistic as one line of text.
/// </summary>
public enum TargetGreenField{
	Easy1 = 201,
	Easy2 = 202,
	Easy3 = 203,
	Med1  = 204,
	Med2  = 205,
	Med3  = 206,
	Hard1 = 207,
	Hard2 = 208,
	Hard3 = 209
}
	
public static class TargetGreenFieldExtensions
{
	public static int ToIndex(this TargetGreenField targetGreenField)
	{
		return (int)targetGreenField - (int)TargetGreenField.Easy1;
	}
}

public struct TargetGreenPerformanceData
{
	public TargetGreenField FieldType;
	public string ClubName;
	public float Distance;
	//Count of performed shots
	public int Shots;
	//Number of hits
	public int Hits;
	//Number of misses
	public int Misses;
	//Probability of hitting in the target
	public float Accuracy;
	
	public override string ToString ()
	{
		return string.Format("TARGET:{0}, CLUB:{1}, DISTANCE:{2}, SHOTS:{3}, HITS:{4}, MISSES:{5}, ACCURACY:{6}",
			FieldType, 
			ClubName,
			Distance,
			Shots, 
			Hits, 
			Misses, 
			Accuracy);
	}
}
