/*
 * Each panel records itself and, in Awake, turns on its ClubUIManager object so that manager
 * starts.
 */
using UnityEngine;

public class UI_ClubPanel : MonoBehaviour
{
    private UI_ClubPanel _instance;
    public UI_ClubPanel instance { get { return _instance; } }
    public ClubUIManager panelClubManager;

    // Use this for initialization
    void Awake()
    {
        _instance = this;
        panelClubManager.gameObject.SetActive(true);
    }
}
