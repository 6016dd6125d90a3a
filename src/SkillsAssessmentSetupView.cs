/*
 * Unity view for setting up a skills assessment and for switching between the settings page and a
 * performance page. Init wires the popups, builds the default values, creates the performance
 * view, applies defaults and then overrides them with any setup the controller saved earlier.
 * While the user edits, the target-count popup enables only as many distance/club rows as there
 * are targets, and the shots-per-target popup limits the best-shots choices. Apply parses the
 * popups into target setups and hands them to the controller. A second Init overload shows a
 * finished game's overview with PDF export and no settings tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillsAssessmentSetupView : MonoBehaviour
{
	/// <summary>
	/// Maps a club type to a sprite name in the icons atlas. Several types share one sprite, for
	/// example "Wood" and "Driver" both use "wood_btn".
	/// </summary>
	private readonly Dictionary<string, string> _clubSpriteNames = new Dictionary<string, string>
	{
		{ "NONE", "none-selected" },
		{ "Undefined", "none-selected" },
		{ "Hybrid", "hybrid" },
		{ "Wedge", "hybrid" },
		{ "Sand Wedge", "hybrid" },
		{ "Iron", "iron_btn" },
		{ "Putter", "putter2" },
		{ "Wood", "wood_btn" },
		{ "Driver", "wood_btn" }
	};

	private readonly List<string> NumberOfTargetsItems = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };
	private readonly List<string> ShotsPerTargetItems = new List<string> { "3", "4", "5", "6", "7", "8", "9", "10" };
	/// <summary>
	/// Initial choices only. OnShotsPerTargetChanged rebuilds this popup's items to run from 3 up
	/// to the chosen shots per target.
	/// </summary>
	private readonly List<string> BestShotsSelectedItems = new List<string> { "3", "4", "5", "6", "7", "8", "9", "10" };

	private const int MinYardageValue = 10;
	private const int MaxYardageValue = 350;
	public const string PathToPrefab = "Prefabs/SkillsAssessment/SkillsAssessmentSetupView";
	private const string PathToPerformancePrefab = "Prefabs/SkillsAssessment/SA_PerformanceView";

	[SerializeField]
	private UIToggle _settingsToggle;
	[SerializeField]
	private UIToggle _performanceToggle;

	[SerializeField]
	private GameObject _settingsObject;

	[SerializeField]
	private UICustomPopupList[] _yardagePopups;
	private const string YardagePopupHeader = "DISTANCE TO BULLSEYE CENTER";
	[SerializeField]
	private UIClubPopup[] _clubsPopups;

	[SerializeField]
	private UICustomPopupList _numberOfTargetsPopup;
	[SerializeField]
	private UICustomPopupList _shotsPerTargetPopup;
	[SerializeField]
	private UICustomPopupList _bestShotsSelectedPopup;

	[SerializeField]
	private UIToggle _leftHandToggle;
	[SerializeField]
	private UIToggle _rightHandToggle;

	[SerializeField]
	private UIEventListener _pdfExportButton;

	[Header("Style")]
	[SerializeField]
	private UIAtlas _popupIconsAtlas;
	[SerializeField]
	private UIAtlas _popupBackgroundAtlas;
	[SerializeField]
	private string PopupsBackgroundSpriteName;

	private SkillsAssessmentController _controller;
	private SkillAssessmentPerformanceView _performanceView;
	private bool _inited;

	/// <summary>
	/// Created lazily by FillDefaults, because they need the serialized atlas and sprite name.
	/// </summary>
	private UICustomPopupListItemData NumberOfTargetsDefault;
	private UICustomPopupListItemData ShotsPerTargetDefault;
	private UICustomPopupListItemData BestShotsSelectedDefault;

	private List<UICustomPopupSliderItemData> YardageItemsDefault;
	private List<string> ClubsItemsDefault;

	public static SkillsAssessmentSetupView Create(GameObject rootGameObject)
	{
		var prefab = Resources.Load<GameObject>(PathToPrefab);
		if (prefab == null)
		{
			throw new Exception("There is no prefab for path: " + PathToPrefab);
		}
		var prefabView = NGUITools.AddChild(rootGameObject, prefab).GetComponent<SkillsAssessmentSetupView>();
		if (prefabView == null)
		{
			throw new Exception("SkillsAssessmentSetupView not attached to created GameObject");
		}
		return prefabView;
	}

	public void DestroyView()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Runs only once per instance; later calls return at once. The order matters: defaults must
	/// exist before ResetDefaults reads them, the popups must have items before values are set, and
	/// _controller must be set before CreatePerformanceView passes it on.
	/// </summary>
	public void Init(SkillsAssessmentController controller)
	{
		if (_inited)
		{
			return;
		}
		_controller = controller;

		_pdfExportButton.onClick = OnPdfExportButtonClick;

		FillDefaults();

		SignOnPopupEvents();

		foreach (var popup in _yardagePopups)
		{
			SetUpPopUpSlider(popup, MinYardageValue, MinYardageValue, MaxYardageValue);
		}
		SetUpPopUpList(_numberOfTargetsPopup, NumberOfTargetsItems);
		SetUpPopUpList(_bestShotsSelectedPopup, BestShotsSelectedItems);
		SetUpPopUpList(_shotsPerTargetPopup, ShotsPerTargetItems);

		CreatePerformanceView();

		ResetDefaults();

		// A saved setup overrides the defaults just applied. If it is malformed, LoadSavedSetup
		// falls back to the defaults.
		var savedSetup = _controller.GetSavedSetup();
		if (savedSetup != null)
		{
			LoadSavedSetup(savedSetup);
		}

		_inited = true;
	}

	/// <summary>
	/// Used to show a finished game. It neither sets _controller nor marks the view inited, and it
	/// hides the tabs so only the overview is reachable.
	/// </summary>
	public void Init(SAGameData gameData)
	{
		_pdfExportButton.onClick = OnPdfExportButtonClick;
		if (_performanceView == null)
		{
			CreateFinalOverview(gameData);
		}
		else
		{
			_performanceView.Init(gameData);
		}
		ShowFinalOverview();
		EnableTabs(false);
	}

	/// <summary>
	/// Unblocks every row, then reapplies the target-count rule. With the count at 4, rows 4 and up
	/// end up disabled again.
	/// </summary>
	public void Deinit()
	{
		for (var i = 0; i < _yardagePopups.Length; i++)
		{
			BlockTarget(i, false);
		}
		OnNumberOfTargetsChanged();
		_performanceView.Deinit();
	}

	private void CreatePerformanceView()
	{
		var prefab = Resources.Load<GameObject>(PathToPerformancePrefab);
		if (prefab == null)
		{
			throw new Exception("There is no prefab for path: " + PathToPerformancePrefab);
		}
		// Parents the performance view beside the settings object, so SetSettingsActive can swap
		// between the two.
		_performanceView = NGUITools.AddChild(_settingsObject.transform.parent.gameObject, prefab).GetComponent<SkillAssessmentPerformanceView>();
		if (_performanceView == null)
		{
			throw new Exception("SkillAssessmentPerformanceView not attached to created GameObject");
		}
		_performanceView.Init(_controller);
	}

	private void CreateFinalOverview(SAGameData gameData)
	{
		var prefab = Resources.Load<GameObject>(PathToPerformancePrefab);
		if (prefab == null)
		{
			throw new Exception("There is no prefab for path: " + PathToPerformancePrefab);
		}
		_performanceView = NGUITools.AddChild(_settingsObject.transform.parent.gameObject, prefab).GetComponent<SkillAssessmentPerformanceView>();
		if (_performanceView == null)
		{
			throw new Exception("SkillAssessmentPerformanceView not attached to created GameObject");
		}
		_performanceView.Init(gameData);
	}

	public void Show()
	{
		ChangeVisibilityStatus(true);
	}

	/// <summary>
	/// Resets the performance page number before switching, so the performance page starts from its
	/// first page the next time it is shown.
	/// </summary>
	public void ShowSettings()
	{
		_performanceView.ResetPageNumber();
		SetSettingsActive(true);
		EnableTabs(true);
		_pdfExportButton.gameObject.SetActive(false);
		ChangeVisibilityStatus(true);
	}

	public void ShowFinalOverview()
	{
		_performanceView.ResetPageNumber();
		SetSettingsActive(false);
		EnableTabs(false);
		_pdfExportButton.gameObject.SetActive(true);
		ChangeVisibilityStatus(true);
	}

	public void Hide()
	{
		ChangeVisibilityStatus(false);
	}

	private void ChangeVisibilityStatus(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}

	private void Awake()
	{
		if (UIOfflinePanelAutoHide.Instance != null)
		{
			UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(gameObject);
		}
	}

	private void Start()
	{
		// FillDefaults skips each value that already exists, so running it here after Init changes
		// nothing.
		FillDefaults();
	}

	private void OnDestroy()
	{
		UnsignOnPopupEvents();
		if (UIOfflinePanelAutoHide.Instance != null)
		{
			UIOfflinePanelAutoHide.Instance.RemoveAutoHideTriggerPanel(gameObject);
		}
	}

	public void BlockTarget(int index, bool blockStatus)
	{
		_yardagePopups[index].disabled = blockStatus;
		_clubsPopups[index].disabled = blockStatus;
	}

	#region Defaults and loading settings
	/// <summary>
	/// The yardage and club defaults hold 10 entries each. ResetDefaults indexes them by popup
	/// position, so there must be no more than 10 yardage and club popups.
	/// </summary>
	private void FillDefaults()
	{
		if (NumberOfTargetsDefault == null)
		{
			NumberOfTargetsDefault = new UICustomPopupListItemData("10", _popupBackgroundAtlas, PopupsBackgroundSpriteName);
		}
		if (ShotsPerTargetDefault == null)
		{
			ShotsPerTargetDefault = new UICustomPopupListItemData("5", _popupBackgroundAtlas, PopupsBackgroundSpriteName);
		}
		if (BestShotsSelectedDefault == null)
		{
			BestShotsSelectedDefault = new UICustomPopupListItemData("5", _popupBackgroundAtlas, PopupsBackgroundSpriteName);
		}
		if (YardageItemsDefault == null)
		{
			YardageItemsDefault = new List<UICustomPopupSliderItemData>
			{
				new UICustomPopupSliderItemData(60, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(70, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(80, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(90, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(100, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(120, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(140, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(160, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(180, MinYardageValue, MaxYardageValue, YardagePopupHeader),
				new UICustomPopupSliderItemData(250, MinYardageValue, MaxYardageValue, YardagePopupHeader),
			};
		}
		if (ClubsItemsDefault == null)
		{
			ClubsItemsDefault = new List<string>()
			{
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE",
				"NONE"
			};
		}
	}

	private void ResetDefaults()
	{
		for (var i = 0; i < _yardagePopups.Length; i++)
		{
			// Each popup gets a new item data built from its default, so the popups and the
			// defaults do not share one object.
			_yardagePopups[i].Value = new UICustomPopupSliderItemData(YardageItemsDefault[i]);
			_clubsPopups[i].Value = ClubsItemsDefault[i];
		}
		_numberOfTargetsPopup.Value = new UICustomPopupListItemData(NumberOfTargetsDefault);
		_shotsPerTargetPopup.Value = new UICustomPopupListItemData(ShotsPerTargetDefault);
		_bestShotsSelectedPopup.Value = new UICustomPopupListItemData(BestShotsSelectedDefault);

		// Handedness comes from the player's saved preference, not from a fixed default. The two
		// toggles are always set to opposite values.
		var savedIsLefty = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
		_leftHandToggle.value = savedIsLefty;
		_rightHandToggle.value = !savedIsLefty;
	}

	private void LoadSavedSetup(JSONObject savedSetup)
	{
		try
		{
			// Target values come from the "DistancesList", "ClubsList", "ShotsPerTarget",
			// "BestShotsSelected" and "IsLefty" fields. Any missing field or bad cast throws and
			// is handled by the catch.
			List<int> distancesList = savedSetup.GetField("DistancesList").list.Select(o => ((int)o.n)).ToList();
			List<string> clubsList = savedSetup.GetField("ClubsList").list.Select(o => o.str).ToList();
			var shotsPerTarget = (int)savedSetup.GetField("ShotsPerTarget").n;
			var bestShotsSelected = (int)savedSetup.GetField("BestShotsSelected").n;
			var isLeftHanded = savedSetup.GetField("IsLefty").b;

			// Rows past the saved distance count keep their default values. A clubs list shorter
			// than the distances list, or more distances than popups, throws into the catch.
			for (var i = 0; i < distancesList.Count; i++)
			{
				_yardagePopups[i].Value = new UICustomPopupSliderItemData(distancesList[i], MinYardageValue, MaxYardageValue, YardagePopupHeader);
				_clubsPopups[i].Value = clubsList[i];
			}
			// The target count is not stored on its own; it is taken from the number of saved
			// distances.
			var numberOfTargets = new UICustomPopupListItemData(distancesList.Count.ToString(), _popupBackgroundAtlas, PopupsBackgroundSpriteName);
			var bestShots = new UICustomPopupListItemData(bestShotsSelected.ToString(), _popupBackgroundAtlas, PopupsBackgroundSpriteName);
			var shotsPerTargetItem = new UICustomPopupListItemData(shotsPerTarget.ToString(), _popupBackgroundAtlas, PopupsBackgroundSpriteName);
			_numberOfTargetsPopup.Value = numberOfTargets;
			_shotsPerTargetPopup.Value = shotsPerTargetItem;
			_bestShotsSelectedPopup.Value = bestShots;

			_leftHandToggle.value = isLeftHanded;
			_rightHandToggle.value = !isLeftHanded;
		}
		catch
		{
			// Any failure discards the saved setup, so it is not loaded again next time, and
			// restores the defaults.
			_controller.ClearSavedSetup();
			ResetDefaults();
		}
	}
	#endregion

	#region Popup events
	private void SignOnPopupEvents()
	{
		_numberOfTargetsPopup.OnChanged += OnNumberOfTargetsChanged;
		_shotsPerTargetPopup.OnChanged += OnShotsPerTargetChanged;
	}

	private void UnsignOnPopupEvents()
	{
		_numberOfTargetsPopup.OnChanged -= OnNumberOfTargetsChanged;
		_shotsPerTargetPopup.OnChanged -= OnShotsPerTargetChanged;
	}
	#endregion

	#region Set up content functions
	/// <summary>
	/// An empty list returns and leaves the popup unchanged. Otherwise the first item becomes the
	/// selected value, for example "1" for the target-count list.
	/// </summary>
	private void SetUpPopUpList(UICustomPopupList popup, List<string> items)
	{
		if (items.Count == 0)
		{
			return;
		}
		var itemDatas = new List<UICustomPopupItemData>(items.Count);
		foreach (var item in items)
		{
			var data = new UICustomPopupListItemData(item);
			if (_popupBackgroundAtlas != null)
			{
				data.BackgroundAtlas = _popupBackgroundAtlas;
				data.BackgroundSpriteName = PopupsBackgroundSpriteName;
			}
			itemDatas.Add(data);
		}
		popup.SetItems(itemDatas);
		popup.Value = popup.Items[0].ItemData;
	}

	/// <summary>
	/// The yardage popup has a single slider item whose value is edited in place, starting at startValue.
	/// </summary>
	private void SetUpPopUpSlider(UICustomPopupList popup, int startValue, int minValue, int maxValue)
	{
		var itemDatas = new List<UICustomPopupItemData>(1);
		var data = new UICustomPopupSliderItemData(startValue, minValue, maxValue, YardagePopupHeader);
		itemDatas.Add(data);
		popup.SetItems(itemDatas);
		popup.Value = popup.Items[0].ItemData;
	}

	/// <summary>
	/// Looks up each item's club ID from its name, then the club type from the ID, then the sprite
	/// name from that type. Items whose ID or type is empty are skipped. An icon is set only when
	/// the atlas exists, the type has a sprite and the item is a list item; for example, type
	/// "Iron" gets "iron_btn".
	/// </summary>
	private void SetClubIcons(UICustomPopupList popup)
	{
		foreach (var item in popup.Items)
		{
			var id = Club.GetClubIDFromName(item.ItemData.ItemValue);
			if (string.IsNullOrEmpty(id))
			{
				continue;
			}
			var clubType = Club.GetTypeFromID(id);
			if (string.IsNullOrEmpty(clubType))
			{
				continue;
			}
			if (_popupIconsAtlas != null && _clubSpriteNames.ContainsKey(clubType) && item.ItemData as UICustomPopupListItemData != null)
			{
				(item.ItemData as UICustomPopupListItemData).IconAtlas = _popupIconsAtlas;
				(item.ItemData as UICustomPopupListItemData).IconSpriteName = _clubSpriteNames[clubType];
			}
			item.UpdateItem();
		}
	}
	#endregion

	#region Visibility method
	/// <summary>
	/// A value that does not parse leaves the rows as they are. With 3 targets, rows 0 to 2 are
	/// enabled and rows 3 and up are disabled.
	/// </summary>
	private void OnNumberOfTargetsChanged()
	{
		var itemValue = _numberOfTargetsPopup.Value.ItemValue;
		int numberOfTargets;
		var success = int.TryParse(itemValue, out numberOfTargets);
		if (success)
		{
			for (var i = 0; i < _yardagePopups.Length; i++)
			{
				_yardagePopups[i].disabled = numberOfTargets <= i;
				_clubsPopups[i].disabled = numberOfTargets <= i;
			}
		}
	}

	private void OnShotsPerTargetChanged()
	{
		var newValues = new List<string>();
		// Reads the popup that raised the event through UICustomPopupList.Current, which is the
		// shots-per-target popup since only it is subscribed to this handler.
		var shotsPerTarget = int.Parse(UICustomPopupList.Current.Value.ItemValue);
		// For 6 shots the best-shots choices become 3, 4, 5 and 6, and the last one, 6, is
		// selected, so best shots never exceeds shots per target.
		for (var i = 3; i <= shotsPerTarget; i++)
		{
			newValues.Add(i.ToString());
		}
		SetUpPopUpList(_bestShotsSelectedPopup, newValues);
		_bestShotsSelectedPopup.Value = _bestShotsSelectedPopup.Items[_bestShotsSelectedPopup.Items.Count - 1].ItemData;
	}

	private void SetSettingsActive(bool status)
	{
		_settingsObject.SetActive(status);
		_performanceView.gameObject.SetActive(!status);
	}

	/// <summary>
	/// Hides the parent of the settings toggle, which holds the tab toggles, rather than each
	/// toggle separately.
	/// </summary>
	private void EnableTabs(bool enable)
	{
		_settingsToggle.transform.parent.gameObject.SetActive(enable);
	}
	#endregion

	#region Event handlers
	public void OnCloseButtonClicked()
	{
		// Once the assessment is completed, closing asks the controller to show the exit popup
		// from the tracked "GameExitPanel" object instead of just hiding this view.
		if (_controller != null && _controller.IsSkillsAssessmentCompleted)
		{
			var gameExitPanel = CManagerTrackedGameObjects.instance.FindGameObject("GameExitPanel").GetComponent<GameExitPanelView>();
			_controller.ShowExitPopup(gameExitPanel);
		}
		else
		{
			ChangeVisibilityStatus(false);
		}
	}

	public void OnApplyButtonClicked()
	{
		// Only the first numberOfTargets rows are read. The rest are ignored even if they hold
		// values.
		var numberOfTargets = int.Parse(_numberOfTargetsPopup.Value.ItemValue);
		var targetSetups = new List<SkillAssessmentTargetSetup>(numberOfTargets);
		for (var i = 0; i < numberOfTargets; i++)
		{
			var yds = int.Parse(_yardagePopups[i].Value.ItemValue);
			var club = _clubsPopups[i].Value;
			var setup = new SkillAssessmentTargetSetup(yds, club);
			targetSetups.Add(setup);
		}
		var shotsPerTarget = int.Parse(_shotsPerTargetPopup.Value.ItemValue);
		var bestShotsSelected = int.Parse(_bestShotsSelectedPopup.Value.ItemValue);
		var isLeftHanded = _leftHandToggle.value;

		// If the controller already has target setups, only the new targets are passed, so changed
		// shot counts and handedness are not sent. Otherwise the full setup starts the assessment.
		if (_controller != null && _controller.TargetSetups != null)
		{
			_controller.SetupUpdated(targetSetups);
		}
		else if (_controller != null)
		{
			_controller.SetupCompleted(shotsPerTarget, bestShotsSelected, isLeftHanded, targetSetups);
		}

		// Locks the count, shots and best-shots popups after applying; the distance and club rows
		// stay editable.
		_numberOfTargetsPopup.disabled = true;
		_shotsPerTargetPopup.disabled = true;
		_bestShotsSelectedPopup.disabled = true;
	}	

	public void OnResetButtonClicked()
	{
		ResetDefaults();
	}

	public void OnSettingsClicked()
	{
		if (_settingsToggle.value)
		{
			SetSettingsActive(true);
		}
	}

	public void OnPerformanceClicked()
	{
		if (_performanceToggle.value)
		{
			SetSettingsActive(false);
		}
	}

	/// <summary>
	/// The performance view collects the game data and page textures and calls back with them. The
	/// PDF export then runs as a coroutine on this MonoBehaviour.
	/// </summary>
	private void OnPdfExportButtonClick(GameObject go)
	{
		_performanceView.StartPdfExportProcess(PdfExportProcessResultAction);
	}

	private void PdfExportProcessResultAction(SAGameData saGameData, Texture2D[] texture2Ds)
	{
		var pdfExportController = new SaPdfExportController();
		StartCoroutine(pdfExportController.ExportSAGame(saGameData, texture2Ds));
	}

	#endregion
}
