/*
 * Holds whether the stats screen shows weeks or months, asks StatsManager to rebuild for that
 * view, and slides a selector button toward the matching anchor. A duplicate instance destroys
 * itself on Awake.
 */
using UnityEngine;

public class ToggleStatsView : MonoBehaviour {

	private StatsView defaultView;
	private StatsView currentView;

	private Vector3 buttonDest;

	public Transform weeksPosition;
	public Transform monthsPosition;
	public Transform buttonPosition;

	private static ToggleStatsView instance;

	private bool forceView = false;


	public static ToggleStatsView Instance
	{
		get { return instance; }
	}

	public StatsView CurrentView {
		get {
			return currentView;
		}
	}

	void Awake()
	{
		if (instance != null)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

	void Start()
	{
		currentView = StatsView.Weeks;
		ResetButtonPosition(currentView);
	}

	/// <summary>
	/// Enabling only sets a flag; the rebuild happens on the next Update, after Start has set the
	/// view.
	/// </summary>
	void OnEnable() {
		forceView = true;
	}

	void Update()
	{
		ResetButtonPosition(currentView);

		if (buttonDest != buttonPosition.position) {
			// Each frame covers deltaTime × 10 of the remaining distance, so the button eases in,
			// at about a sixth per frame at 60 frames per second.
			buttonPosition.position = Vector3.Lerp (buttonPosition.position, buttonDest, Time.deltaTime * 10);
		}

		if (forceView) {
			forceView = false;
			DoCurrentView();
		}
	}

	void DoCurrentView()
	{
		if (currentView == StatsView.Months) {
			StatsManager.Instance ().ChangeToMonths ();
		} else {
			StatsManager.Instance ().ChangeToWeeks ();
		}
	}

	public void ToggleStats()
	{
		currentView = currentView == StatsView.Weeks ? StatsView.Months : StatsView.Weeks;
		DoCurrentView ();

		//button
		ResetButtonPosition(currentView);
	}

	void ResetButtonPosition(StatsView sv)
	{
		buttonDest = sv == StatsView.Weeks ?
			weeksPosition.position :
			monthsPosition.position;
	}
}
