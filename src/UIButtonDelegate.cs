using UnityEngine;
using System;

public class UIButtonDelegate : MonoBehaviour 
{
    //allow us to specify a callback to invoke when button is clicked 
    private Action m_onClick;

    public void SetCallbackDelegate(Action callback)
    {
        m_onClick = callback;
    }

	/// <summary>
	/// NGUI sends OnClick to this component; with no callback set the click is ignored.
	/// </summary>
	void OnClick ()
    {
        if(m_onClick != null)
        {
            m_onClick();
        }
	}
}
