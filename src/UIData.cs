/*
 * Keeps one persistent instance that builds the app's NGUI overlay windows under the first UI root
 * and rebuilds them after each level load. Awake on the first instance and OnLevelWasLoaded on the
 * singleton both go through InitializeAll, which destroys the previous windows with ClearAll and
 * then instantiates each window prefab. Loaded prefabs are cached in fields, so Resources.Load
 * runs once per prefab for the life of the object. Each new instance's UI component is stored in
 * its matching serialized data object, and Update drives those data objects every frame.
 * OnTextureRebuilt only raises a flag, which LateUpdate consumes to refresh every label on the
 * following frame.
 */
using UnityEngine;
using System.Xml;
using System;

public class UIData : MonoSingleton<UIData>
{
	#region InspectorMemberVariables
	[SerializeField]
	private GameObject UiRoot;
    [SerializeField]
	private UpgradeRequiredWindowData mUpgradeRequiredWindowData;
	[SerializeField]
    private MainInformationWindowData mMainInformationWindowData;
    [SerializeField]
    private EvaluationPeriodWindowData mEvaluationPeriodWindowData;
    [SerializeField]
    private BatteryPanelData mBatteryPanelData;
    [SerializeField]
    private MenuPopupData _menuPopupData;
    [SerializeField]
    private LoadingPanelData _loadingPanelData;
    [SerializeField]
    private bool enableDebugPanel = false;
    [SerializeField]
    public DebugPanelData mDebugPanelData;

	#endregion

    private GameObject upgradeWindowPrefab;
    private GameObject menuPopupPrefab;
    private GameObject mainInformationPrefab;
    private GameObject evaluationPeriodPrefab;
    private GameObject batteryPanelPrefab;
    private GameObject debugPanelPrefab;
	private GameObject loadingPanelPrefab;

    /// <summary>
    /// Set by OnTextureRebuilt and cleared by LateUpdate before the refresh, so several rebuilds
    /// within one frame cause a single refresh.
    /// </summary>
    private bool _needUpdateNguiLabels;

	#region process

	public override void Awake()
	{
        // Only the first instance initializes and builds the windows; any later copy whose
        // gameObject differs from the singleton's destroys itself, so the windows are never built
        // twice.
        if (!IsSingletonInitialized)
        {
            base.Awake();

            // Keeping the object across scene loads is what lets OnLevelWasLoaded rebuild the
            // windows for each new level.
            if (mDontDestroy)
            {
                DontDestroyOnLoad(this.gameObject);
            }

            // The first build passes level 0, which only ends up in the instance names.
            InitializeAll(0);
        }
        else if (this.gameObject != MonoSingleton<UIData>.GetSingleton().gameObject)
        {
            Destroy(this.gameObject);
        }
	}

    private void OnEnable()
    {
    }

    private void LateUpdate()
    {
        if (_needUpdateNguiLabels)
        {
            _needUpdateNguiLabels = false;

            // FindObjectsOfType returns only active objects, so labels that are inactive at this
            // moment are not refreshed.
            UILabel[] labels = GameObject.FindObjectsOfType<UILabel>();

            foreach (UILabel label in labels)
            {
                label.SetDirty();
                // SetDirty marks the label for rebuild, and switching its object off and on runs
                // its disable and enable callbacks against the rebuilt font.
                label.gameObject.SetActive(false);
                label.gameObject.SetActive(true);
            }
        }
    }
    
    private void OnDisable()
    {
    }

    private void OnTextureRebuilt(Font font)
    {
        AppLog.Log(string.Format("FONT {0} HAS BEEN REBUILDED!", font.name), true);
        _needUpdateNguiLabels = true;
    }

    private void OnLevelWasLoaded(int level)
	{
        // Unity's Destroy is deferred to the end of the frame, so a duplicate can still receive
        // this callback; the check keeps it from building a second set of windows.
        if (this == MonoSingleton<UIData>.Singleton)
        {
            InitializeAll(level);
        }
	}
	
	public void ClearAll()
	{
        // Each window is destroyed through its stored Root; the menu popup has no Root assigned,
        // so its component's own gameObject is destroyed instead. The loading panel is not cleared
        // here because CreateLoadingPanel destroys its previous instance itself.
        if (mUpgradeRequiredWindowData.Ui != null && mUpgradeRequiredWindowData.Ui.Root != null)
        {
			NGUITools.Destroy(mUpgradeRequiredWindowData.Ui.Root);
        }
        if (mMainInformationWindowData.Ui != null && mMainInformationWindowData.Ui.Root != null)
        {
            NGUITools.Destroy(mMainInformationWindowData.Ui.Root);
        }
        if (mEvaluationPeriodWindowData.Ui != null && mEvaluationPeriodWindowData.Ui.Root != null)
        {
            NGUITools.Destroy(mEvaluationPeriodWindowData.Ui.Root);
        }
        if (mBatteryPanelData.Ui != null && mBatteryPanelData.Ui.Root != null)
        {
            NGUITools.Destroy(mBatteryPanelData.Ui.Root);
        }
        if (_menuPopupData.Ui != null && _menuPopupData.Ui.gameObject != null)
        {
            NGUITools.Destroy(_menuPopupData.Ui.gameObject);
        }
        if (mDebugPanelData.Ui != null && mDebugPanelData.Ui.Root != null)
        {
            NGUITools.Destroy(mDebugPanelData.Ui.Root);
        }
    }
	
	public void Update()
	{
        mUpgradeRequiredWindowData.Update();
        mMainInformationWindowData.Update();
        mEvaluationPeriodWindowData.Update();
        mBatteryPanelData.Update();
        if (enableDebugPanel)
        {
            mDebugPanelData.Update(); 
        }
        // Runs every frame whether or not the debug panel is enabled.
        ShotsEmulatorController.Update();

    }
    #endregion

    #region InitializeAll
    private void InitializeAll(int level)
	{
		// Destroy the existed NGUI gameobject before initialize the new NGUI gameobjects.
		ClearAll();
		// Takes the first registered UIRoot; an empty list makes the indexer throw, and none of
		// the windows get built.
		UiRoot = UIRoot.list[0].gameObject;

        CreateUpgradeWindow(level);
        CreateMainInformationWindow(level);
        CreateEvaluationPeriodWindow(level);
        CreateBatteryPanel(level);
        CreateDebugPanel(level);
        CreateMenuPopup(level);
		CreateLoadingPanel(level);
	}

	private void CreateUpgradeWindow(int level)
	{

        string PrefabPath = "Prefabs/UpgradeRequiredWindow";
        if (upgradeWindowPrefab == null)
        {
            upgradeWindowPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        }

        // The level number is appended to the name so instances from different loads can be told
        // apart; level 3 gives the suffix " Level:3".
        GameObject inst = NGUITools.AddChild(UiRoot, upgradeWindowPrefab);
        if (inst != null)
		{
            inst.name += " Level:" + level;
			mUpgradeRequiredWindowData.Ui = inst.GetComponent<UpgradeRequiredWindowUI>();
			// ClearAll relies on this Root to destroy the window before the next rebuild.
			mUpgradeRequiredWindowData.Ui.Root = inst;
		}
	}

    private void CreateMenuPopup(int level)
    {

        string PrefabPath = "Prefabs/MenuPopup";
        if (menuPopupPrefab == null)
        {
            menuPopupPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject inst = NGUITools.AddChild(UiRoot, menuPopupPrefab);
        if (inst != null)
        {
            inst.name += " Level:" + level;
            // No Root is assigned for the popup, which is why ClearAll destroys it through
            // Ui.gameObject.
            _menuPopupData.Ui = inst.GetComponent<MenuPopupUI>();
        }
    }
	
	private void CreateMainInformationWindow(int level)
	{
        if (mainInformationPrefab  == null)
        {
            string PrefabPath = "Prefabs/MainInformationWindow";
            mainInformationPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject inst = NGUITools.AddChild(UiRoot, mainInformationPrefab);
        if (inst != null)
		{
			inst.name += " Level:" + level;
			mMainInformationWindowData.Ui = inst.GetComponent<MainInformationWindowUI>();
		 	mMainInformationWindowData.Ui.Root = inst;
			// The handler is added with +=, which is safe across rebuilds because each rebuild
			// subscribes on a newly created button.
			UIEventListener.Get(mMainInformationWindowData.Ui.ActionButton.gameObject).onClick += mMainInformationWindowData.onClick;
		}

	}
	
	private void CreateEvaluationPeriodWindow(int level)
	{
        if (evaluationPeriodPrefab == null)
        {
            evaluationPeriodPrefab = Resources.Load<GameObject>(@"Prefabs/EvaluationPeriodWindow");
        }

        GameObject inst = NGUITools.AddChild(UiRoot, evaluationPeriodPrefab);
        if (inst != null)
		{
            inst.name += " Level:" + level;
			mEvaluationPeriodWindowData.Ui = inst.GetComponent<EvaluationPeriodWindowUI>();
			mEvaluationPeriodWindowData.Ui.Root = inst;
			// Plain assignment replaces any handler already on the button rather than adding to
			// it.
			mEvaluationPeriodWindowData.Ui.BackgroundButton.onClick = mEvaluationPeriodWindowData.OnBackgroundButtonClicked;
		}
		
	}
	
    private void CreateBatteryPanel(int level)
    {
        if (batteryPanelPrefab == null)
        {
            string PrefabPath = "Prefabs/BatteryPanel";
            batteryPanelPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject inst = NGUITools.AddChild(UiRoot, batteryPanelPrefab);
        if (inst != null)
        {
            inst.name += " Level:" + level;
            mBatteryPanelData.Ui = inst.GetComponent<BatteryPanelUI>();
            mBatteryPanelData.Ui.Root = inst;
            // Puts the instance at the local position stored on the prefab, so the panel sits
            // under UiRoot where the prefab places it.
            mBatteryPanelData.Ui.Root.gameObject.transform.localPosition = batteryPanelPrefab.transform.localPosition;
        }
    }

    private void CreateDebugPanel(int level)
    {
        if (!enableDebugPanel)
        {
            return;
        }
        if (debugPanelPrefab == null)
        {
            string PrefabPath = "Prefabs/DebugPanel";
            debugPanelPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
        }

        GameObject inst = NGUITools.AddChild(UiRoot, debugPanelPrefab);
        if (inst != null)
        {
            inst.name += " Level:" + level;
            // The live settings structs are recreated on every build, discarding in-memory edits;
            // the saved strings below restore them.
            mDebugPanelData.MMSDataStruct = new MMSDataStructForInspector();
            mDebugPanelData.MMSDataStruct.mFeatureFlags = new MMSFeatureFlagsForInspector();
            mDebugPanelData.Ui = inst.GetComponent<DebugPanelUI>();
            mDebugPanelData.Ui.Root = inst;
            // The flag is stored as an int; any positive value means true, and a missing key reads
            // as 0, which means false.
            mDebugPanelData.OverrideMMSData = PlayerPrefs.GetInt("OverrideMMS", 0) > 0;
            String mmsData = PlayerPrefs.GetString("MMSData", string.Empty);
            String defMMSData = PlayerPrefs.GetString("DefaultMMSData", string.Empty);
            // If the saved string fails to parse, the key is deleted so the next build does not
            // fail the same way, and the struct keeps its fresh defaults.
            try
            {
                if (!string.IsNullOrEmpty(mmsData))
                {
                    mDebugPanelData.MMSDataStruct.FromString(mmsData);
                    mDebugPanelData.MMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.MMSDataStruct.FeatureFlags);
                }
            }
            catch (Exception e)
            {
                AppLog.Log("Exception: " + e.Message, true);
                PlayerPrefs.DeleteKey("MMSData");
            }
            // The saved default string is tried first. The bundled resource is used only when both
            // saved strings are empty, so with MMSData saved and DefaultMMSData empty, neither
            // branch runs and DefaultMMSDataStruct keeps its previous contents.
            try
            {
                if (!string.IsNullOrEmpty(defMMSData))
                {
                    mDebugPanelData.DefaultMMSDataStruct.FromString(defMMSData);
                    mDebugPanelData.DefaultMMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.DefaultMMSDataStruct.FeatureFlags);
                }
                else if (string.IsNullOrEmpty(mmsData))
                {
                    // If the resource or the MembershipInfo element is absent, the resulting
                    // exception is handled by the catch below, which deletes the saved default
                    // key.
                    TextAsset resMMSData = UnityEngine.Resources.Load<TextAsset>("defaultmmsdata");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(resMMSData.text);
                    string membershipInfo = doc.DocumentElement.SelectSingleNode("MembershipInfo").InnerText;
                    mDebugPanelData.DefaultMMSDataStruct.FromString(membershipInfo);
                    mDebugPanelData.DefaultMMSDataStruct.mFeatureFlags.SetBitArray(mDebugPanelData.DefaultMMSDataStruct.FeatureFlags);
                }
            }
            catch (Exception e)
            {
                AppLog.Log("Exception: " + e.Message, true);
                PlayerPrefs.DeleteKey("DefaultMMSData");
            }
            // Runs after both structs are filled, so the emulator values and event hookups see the
            // restored data.
            mDebugPanelData.LoadEmulatorValues();
            mDebugPanelData.SignOnEvents();
        }
    }
	
	private void CreateLoadingPanel(int level)
	{
        // The loading panel is skipped by ClearAll, so its previous instance is destroyed here
        // before the new one is created.
        if (_loadingPanelData.LoadingPanelUi != null && _loadingPanelData.LoadingPanelUi.gameObject != null)
        {
            NGUITools.Destroy(_loadingPanelData.LoadingPanelUi.gameObject);
        }
		if(loadingPanelPrefab == null)
		{
			string PrefabPath = "Prefabs/LoadingPanel";
			loadingPanelPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;
		}
		
		GameObject inst = NGUITools.AddChild(UiRoot, loadingPanelPrefab);
		if (inst != null)
		{
			inst.name += " Level:" + level;
            _loadingPanelData.LoadingPanelUi = inst.GetComponent<LoadingPanelUi>();
            // The panel starts hidden until a caller shows it through LoadingPanelData.
            _loadingPanelData.Hide();
        }
    }

    #endregion

    #region InternalMemberVariables

    /// <summary>
    /// These accessors return the long-lived data objects, but the UI components inside them are
    /// replaced on each rebuild, so a component fetched before a level load refers to a destroyed
    /// object afterwards.
    /// </summary>
    public UpgradeRequiredWindowData UpgradeRequiredWindowData { get { return mUpgradeRequiredWindowData; } }
    public MenuPopupData MenuPopupData { get { return _menuPopupData; } }
    public MainInformationWindowData MainInformationWindowData { get { return mMainInformationWindowData; } }
    public EvaluationPeriodWindowData EvaluationPeriodWindowData { get { return mEvaluationPeriodWindowData; } }
    public BatteryPanelData BatteryPanelData { get { return mBatteryPanelData; } }
    public DebugPanelData DebugPanelData { get { return mDebugPanelData; } }
	public LoadingPanelData LoadingPanelData { get { return _loadingPanelData; } }
	
	#endregion
}
