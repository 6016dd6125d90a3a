/*
 * On click, either slides in the assigned menu or shows the upgrade window, depending on
 * MembershipManager.GetAccess for MembershipFlag; setting disable to true skips that check.
 * SlideInAndOut is added to the menu if missing so MenuManager can slide it.
 */
using UnityEngine;

public class UIButtonSlideInMenu : MonoBehaviour
{
	public GameObject menuToSlideIn;
    public DalviRelWrapper.STSWMMSFeatureFlagType MembershipFlag;
    public bool disable = false;
    
    void OnClick()
    { 
        if (MembershipManager.GetAccess(MembershipFlag) || disable) 
        {            
            if (menuToSlideIn != null)
            {
                SlideInAndOut slideInMenu = NGUITools.AddMissingComponent<SlideInAndOut>(menuToSlideIn);
                MenuManager.SlideIn(slideInMenu);
            }
        }
        else
        {
            if(MembershipFlag == DalviRelWrapper.STSWMMSFeatureFlagType.Module_Profile)
            {                
                // Module_Profile passes null where other flags pass this button's GameObject.
                MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(null,null,null,3.0f);
            }
            else
            {                
                MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(gameObject, null, null,3.0f);
            }
            
        }
	}
}
