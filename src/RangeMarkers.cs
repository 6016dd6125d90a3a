/*
 * Places fourteen distance markers on a driving range, seven on each side of a pin, at labels 50
 * to 350 in steps of 50 in the selected distance unit. Positions are computed on enable and again
 * each time the YardsConverter singleton raises its units-changed event, which this component
 * listens to only while enabled. Every marker sits a fixed sideways distance left or right of the
 * pin and is pushed forward along world Z by the converted label distance.
 */
using UnityEngine;

public class RangeMarkers : MonoBehaviour {

	/// <summary>
	/// Yards per metre.
	/// </summary>
	private const float METER_TO_YARD = 1.09361f;
	private const float YARD_TO_METER = 0.9144f;

	/// <summary>
	/// Copied into offsetFromCenterLine only in OnEnable, so changing it while enabled takes effect
	/// after the next enable.
	/// </summary>
	public int metersFromCenterLine = 15;
	public GameObject drivingPin;
	public GameObject marker50L; 
	public GameObject marker100L;
	public GameObject marker150L;
	public GameObject marker200L;
	public GameObject marker250L;
	public GameObject marker300L;
	public GameObject marker350L;

	public GameObject marker50R; 
	public GameObject marker100R;
	public GameObject marker150R;
	public GameObject marker200R;
	public GameObject marker250R;
	public GameObject marker300R;
	public GameObject marker350R;

	/// <summary>
	/// Sideways offset in world metres, set once per enable: 15. Switching units does not
	/// recompute it.
	/// </summary>
	private float offsetFromCenterLine;

	void OnEnable()
	{
		// Removed again in OnDisable, so repeated enable and disable cycles never stack duplicate
		// handlers on the singleton.
		YardsConverter.Instance.OnUnitsChanged += OnDistanceUnitsChanged;

		offsetFromCenterLine = metersFromCenterLine;
		// Called directly so the markers are placed at once, without waiting for a units change.
		OnDistanceUnitsChanged();
	}

	void OnDisable()
	{
		YardsConverter.Instance.OnUnitsChanged -= OnDistanceUnitsChanged;
	}

	void OnDistanceUnitsChanged()
	{
		// Left markers sit at pin X minus the offset and pin Z plus the converted distance; all
		// seven take their Y from marker50L, so the left row shares one height.
		marker50L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(50f));
		marker100L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(100f));
		marker150L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(150f));
		marker200L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(200f));
		marker250L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(250f));
		marker300L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(300f));
		marker350L.transform.position = new Vector3(drivingPin.transform.position.x - offsetFromCenterLine, marker50L.transform.position.y, drivingPin.transform.position.z + GetDistance(350f));

		// Mirror of the left row: pin X plus the offset, with all seven taking their Y from
		// marker50R.
		marker50R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(50f));
		marker100R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(100f));
		marker150R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(150f));
		marker200R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(200f));
		marker250R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(250f));
		marker300R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(300f));
		marker350R.transform.position = new Vector3(drivingPin.transform.position.x + offsetFromCenterLine, marker50R.transform.position.y, drivingPin.transform.position.z + GetDistance(350f));
	}

	/// <summary>
	/// Turns a marker label into world metres: metric labels pass through unchanged, and yard
	/// labels are scaled by metres per yard, so 150 becomes 137.16 metres ahead of the pin.
	/// </summary>
	float GetDistance(float markerDistance)
	{
		if (YardsConverter.Instance.IsMetricsEnabled)
			return markerDistance;
		else
			return markerDistance * YARD_TO_METER;
	}
}
