/*
 * Keeps a single instance that, during Practice and SkillsAssessment games, hides the offline
 * panel whenever any registered trigger panel is active in the hierarchy and shows it otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIOfflinePanelAutoHide : MonoBehaviour
{
    [SerializeField]
    private GameObject _offlinePanel;

    private readonly List<GameObject> _triggerPanels = new List<GameObject>();

    public static UIOfflinePanelAutoHide Instance { get; private set; }

    private void Awake()
    {
        // The first instance to wake keeps the role; later ones destroy their whole GameObject,
        // not just this component.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Update()
    {
        if (CGameManager.instance == null)
        {
            return;
        }

        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice ||
            CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment)
        {
            // Any on an empty list gives false, so with no registered panels the offline panel
            // stays visible; in other game types it keeps its last state.
            bool anyPanelActive = _triggerPanels.Any(triggerPanel => triggerPanel.activeInHierarchy);
            _offlinePanel.SetActive(!anyPanelActive);
        }
    }

    public void AddAutoHideTriggerPanel(GameObject triggerPanel)
    {
        if (_triggerPanels.Contains(triggerPanel))
        {
            return;
        }

        _triggerPanels.Add(triggerPanel);
    }

    public void RemoveAutoHideTriggerPanel(GameObject triggerPanel)
    {
        if (_triggerPanels.Contains(triggerPanel))
        {
            _triggerPanels.Remove(triggerPanel);
        }
    }
}
