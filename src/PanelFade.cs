/*
 * Fades a main panel and an offline panel, picked by game type, in and out together through
 * coroutines, and tells TracerManager to fade along with them. FadeOut sets shouldFadeIn and
 * FadeIn clears it, so the two calls alternate, and a FadeIn before any FadeOut does nothing. The
 * fade-out coroutine first waits until FixedUpdate has run the shared countdown down, then lowers
 * alpha; a FadeIn in the meantime stops that coroutine.
 */
using UnityEngine;
using System.Collections;

public class PanelFade : MonoBehaviour
{
	private float alphaVal;
	/// <summary>
	/// Delay before a fade-out starts: FixedUpdate takes 0.1 off it on each fixed step while
	/// fadingOut is set, so from 0.5 the panels stay fully visible for about five fixed steps.
	/// </summary>
	private float fadeCountDownStart = 0.5f;
	public static PanelFade instance;
	public UIPanel panel;
	public float fadeTime = 0.5f;
	
	[SerializeField] private UIPanel currentOfflinePanel;
	public UIPanel practiceOfflinePanel;
	public UIPanel challengeOfflinePanel;
	
	private void Start()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			// Only this component is destroyed, not its game object, so the first PanelFade to run
			// Start stays the instance.
			Destroy(this);	
		}
	}
	public void Init()
	{
		// Game types not listed here keep whatever offline panel was assigned before.
		switch(CGameManager.instance.currentGameType)
		{
			case CGameManager.GAME_RULES_TYPE.Practice:
			case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
				currentOfflinePanel = practiceOfflinePanel;
			break;
			case CGameManager.GAME_RULES_TYPE.LongDrive:
			case CGameManager.GAME_RULES_TYPE.ClosestToPin:
			case CGameManager.GAME_RULES_TYPE.Bullseye:
				currentOfflinePanel = challengeOfflinePanel;
			break;
		}	
	}
	
	private float timeCount;
	private bool shouldFadeIn;
	private bool fadingOut;
	public void FadeIn()
	{
		// shouldFadeIn starts false and only FadeOut sets it, so repeated FadeIn calls are ignored
		// until the next FadeOut.
		if (shouldFadeIn)
		{
			if(gameObject.activeInHierarchy)
			{
		        shouldFadeIn = false;
				// A fade-out still waiting or running is stopped, with its countdown restored, so
				// it cannot hide the panels after this fade-in.
				StopAllCoroutines();
				fadingOut = false;
				fadeCountDownStart = 0.5f;
		        alphaVal = 0.0f;
		        timeCount = 0.0f;
				if(panel != null)
				{
					panel.gameObject.SetActive(true);
				}
				// if the panel is null when we hit fade in, re-init
				if(currentOfflinePanel == null)
				{
					Init();
					currentOfflinePanel.gameObject.SetActive(true);
				}
				else
				{
					currentOfflinePanel.gameObject.SetActive(true);
				}
		        StartCoroutine("FadeInCorutine");
				TracerManager.instance.FadeIn();
			}
		}
	}
		
	public void FadeOut()
	{
		// Set even when the fade-out below is skipped, so the countdown still runs down in
		// FixedUpdate.
		fadingOut = true;
        if (!shouldFadeIn)
		{
			if(gameObject.activeInHierarchy)
			{
		        shouldFadeIn = true;
		        alphaVal = 1.0f;
		        timeCount = 0.0f;
				TracerManager.instance.FadeOut();
		        StartCoroutine("FadeOutCorutine");
			}
		}	
	}
	
	private void FixedUpdate()
	{
		if(fadingOut)
		{
			fadeCountDownStart -= 0.1f;	
			if(fadeCountDownStart <= 0.0f)
			{
				fadingOut = false;
			}
		}
	}
	
    private IEnumerator FadeInCorutine()
	{
		if(alphaVal != 1.0f)
		{
			while (alphaVal < 1.0f)
			{
				// Alpha follows timeCount, which grows by smoothDeltaTime / fadeTime each frame;
				// with fadeTime 0.5 at 60 frames a second each frame adds about 0.033, so alpha
				// reaches 1 after about 30 frames, or 0.5 seconds.
				alphaVal = timeCount;
				if(alphaVal > 1.0f)
				{
					alphaVal = 1.0f;	
				}
				yield return 0;
				if(panel != null)
				{
					panel.alpha = alphaVal;
				}
				if(currentOfflinePanel == null)
				{
					Init();
					currentOfflinePanel.alpha = alphaVal;
				}
				else
				{
					currentOfflinePanel.alpha = alphaVal;
				}
				timeCount+= Time.smoothDeltaTime * (1.0f / fadeTime);
			}
		}
		// The end values are set again here so they also hold when the loop was skipped because
		// alpha already matched.
		if(panel != null)
		{
			panel.alpha = 1.0f;
		}
		if(currentOfflinePanel != null)
		{
			currentOfflinePanel.alpha = 1.0f;
		}
		if(NumericDisplays.instance != null)
		{
			NumericDisplays.instance.AnimateData();
		}
		if(NumericDisplayStatic.instance != null)
		{
			NumericDisplayStatic.instance.AnimateData();
		}
	}
	
		private IEnumerator FadeOutCorutine()
	{
		// Waits for FixedUpdate to finish the countdown, and the reset after the wait prepares the
		// delay for the next fade-out.
		while(fadeCountDownStart>0.0f)
		{
			yield return 0;
		}
		fadeCountDownStart = 0.5f;
		if(alphaVal != 0.0f)
		{
			while (alphaVal > 0.0f)
			{
				alphaVal = 1.0f - timeCount;
				if(alphaVal < 0.0f)
				{
					alphaVal = 0.0f;	
				}
				yield return 0;
				if(panel != null)
				{
					panel.alpha = alphaVal;
				}
				if(currentOfflinePanel == null)
				{
					Init();
					currentOfflinePanel.alpha = alphaVal;
				}
				else
				{
					currentOfflinePanel.alpha = alphaVal;
				}
				timeCount+= Time.smoothDeltaTime * (1.0f / fadeTime);
			}
		}
		if(panel != null)
		{
			panel.alpha = 0.0f;
			panel.gameObject.SetActive(false);
		}
		if(currentOfflinePanel != null)
		{
			currentOfflinePanel.alpha = 0.0f;
			currentOfflinePanel.gameObject.SetActive(false);
		}
	}
}
