/*
 * Pages through a skills assessment's results. When the assessment is complete, page 1 shows the
 * final overview and each later page shows one target. Otherwise pages map to targets directly.
 * Data comes from the controller when one was given, else from the game data passed to the other
 * Init. Button clicks change the page and call UpdateView, which picks the overview or the target
 * view, and a coroutine walks every page to capture graph screenshots for a PDF export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillAssessmentPerformanceView : MonoBehaviour
{
	[SerializeField]
	private UIEventListener _prevTargetButton;

	[SerializeField]
	private UIEventListener _nextTargetButton;

	[SerializeField]
	private UILabel _targetHeader;

	[SerializeField]
	private UILabel _targetNumberLabel;

	[SerializeField]
	private SATargetPerformanceVew _targetPerformanceView;

	[SerializeField]
	private SAFinalOverview _finalOverview;

	[SerializeField]
	private GameObject _blockPanel;

	private SkillsAssessmentController _controller;

	private IList<SkillAssessmentTargetSetup> _targets;
	private SAGameData _gameData;

	/// <summary>
	/// Pages are numbered from 1, and in a completed assessment page 1 is the overview.
	/// </summary>
	private int _currentPage = 1;

	private IList<SkillAssessmentTargetSetup> Targets
	{
		get
		{
			// A controller, once set, takes precedence over data passed to the game-data Init.
			if (_controller != null && _controller.GameData != null)
			{
				return _controller.GameData.Targets;
			}
			return _targets;
		}
	}

	private SAGameData GameData
	{
		get
		{
			if (_controller != null)
			{
				return _controller.GameData;
			}
			return _gameData;
		}
	}

	private bool IsSACompleted
	{
		get
		{
			if (_controller != null)
			{
				return _controller.IsSkillsAssessmentCompleted;
			}
			// Without a controller the data is treated as a finished assessment, so the overview
			// page exists.
			return true;
		}
	}

	private void OnEnable()
	{
		UpdateView();
	}

	private void Start()
	{
		AnchorToParentWidget();
		if (_prevTargetButton != null)
		{
			_prevTargetButton.onClick = OnPrevPageClick;
		}

		if (_nextTargetButton != null)
		{
			_nextTargetButton.onClick = OnNextPageClick;
		}
	}

	/// <summary>
	/// Keeps the current page, unlike the game-data Init, which returns to page 1.
	/// </summary>
	public void Init(SkillsAssessmentController controller)
	{
		_controller = controller;
		UpdateView();
	}

	public void Init(SAGameData gameData)
	{
		_targets = gameData.Targets;
		_gameData = gameData;
		ResetPageNumber();
		UpdateView();
	}

	public void Deinit()
	{
		ResetPageNumber();
		_finalOverview.Deinit();
	}

	public void ResetPageNumber()
	{
		_currentPage = 1;
	}

	public void StartPdfExportProcess(Action<SAGameData, Texture2D[]> processResultAction)
	{
		StartCoroutine(PdfExportProcess(processResultAction));
	}

	private IEnumerator PdfExportProcess(Action<SAGameData, Texture2D[]> processResultAction)
	{
		// Starts from page 1 and waits a second so that page is shown before capture begins.
		if (_currentPage != 1)
		{
			ResetPageNumber();
			UpdateView();
			yield return new WaitForSeconds(1);
		}

		// Covers the UI while pages are switched for capture.
		_blockPanel.SetActive(true);

		List<Texture2D> graphScreenshots = new List<Texture2D>();
		WidgetScreenshot screenshot = UIRoot.list[0].GetComponentInChildren<WidgetScreenshot>();

		yield return StartCoroutine(MakeScreenshotOf(screenshot, _finalOverview.GraphWidget,
			delegate(Texture2D tex) { graphScreenshots.Add(tex); }));
		for (int i = 0; i < GameData.Targets.Count; i++)
		{
			// Each pass moves one page forward and waits a second for the target to draw before
			// capturing its graph. The overview graph is captured first, so it comes first in the
			// result.
			OnNextPageClick(null);
			yield return new WaitForSeconds(1);
			yield return StartCoroutine(MakeScreenshotOf(screenshot, _targetPerformanceView.GraphWidget,
				delegate(Texture2D tex) { graphScreenshots.Add(tex); }));
		}

		// Returns to page 1 and waits again before handing over the images and removing the cover.
		ResetPageNumber();
		UpdateView();

		yield return new WaitForSeconds(1);

		processResultAction(GameData, graphScreenshots.ToArray());
		_blockPanel.SetActive(false);
	}

	private IEnumerator MakeScreenshotOf(WidgetScreenshot screenshotComponent, UIWidget sourceWidget,
		Action<Texture2D> resultAction)
	{
		bool isComplete = false;
		Texture2D texture = null;
		screenshotComponent.MakeScreenshotOf(sourceWidget, delegate(Texture2D tex)
		{
			texture = tex;
			isComplete = true;
		});

		// Polls at each frame end until the screenshot callback sets the flag.
		while (!isComplete)
		{
			yield return new WaitForEndOfFrame();
		}

		resultAction(texture);
	}

	private void OnNextPageClick(GameObject go)
	{
		if (Targets != null && Targets.Count > 0 && _currentPage < GetMaxPageNumber())
		{
			_currentPage++;
			UpdateView();
		}
	}

	private void OnPrevPageClick(GameObject go)
	{
		if (Targets != null && Targets.Count > 0 && _currentPage > 1)
		{
			_currentPage--;
			UpdateView();
		}
	}

	private void AnchorToParentWidget()
	{
		GameObject parentObject = this.transform.parent.gameObject;
		UIWidget widget = this.GetComponent<UIWidget>();
		// Zero offsets on all sides make this widget follow its parent's bounds.
		widget.SetAnchor(parentObject, 0, 0, 0, 0);
	}

	private void UpdateView()
	{
		if (Targets == null)
		{
			_targetPerformanceView.gameObject.SetActive(false);
			_finalOverview.gameObject.SetActive(false);
			_targetHeader.text = string.Empty;
			_targetNumberLabel.text = string.Empty;
			// Initializing with null blanks the target view and destroys its created rows and
			// points.
			_targetPerformanceView.Init(null, 0);
			return;
		}

		// The start time in the long date pattern, upper-cased.
		_targetHeader.text = string.Format("SKILLS ASSESSMENT: {0}", GameData.GameStartTime.ToString("D").ToUpper());
		_targetNumberLabel.text = string.Format("PAGE {0} OF {1}", _currentPage, GetMaxPageNumber());

		if (IsSACompleted && _currentPage == 1)
		{
			ShowFinalOverview();
		}
		else
		{
			ShowTargetPerformance();
		}
	}

	private void ShowFinalOverview()
	{
		_finalOverview.Init(GameData);
		_targetPerformanceView.gameObject.SetActive(false);
		_finalOverview.gameObject.SetActive(true);
	}

	private void ShowTargetPerformance()
	{
		// An empty target list shows the page with no target, as with no list at all.
		_targetPerformanceView.Init(Targets.Count > 0 ? Targets[GetTargetIndex()] : null, GetTargetIndex() + 1);
		_finalOverview.gameObject.SetActive(false);
		_targetPerformanceView.gameObject.SetActive(true);
	}

	private int GetMaxPageNumber()
	{
		if (Targets == null)
		{
			return 0;
		}

		// The overview adds a page when complete, so 3 targets give 4 pages.
		return IsSACompleted ? Targets.Count + 1 : Targets.Count;
	}

	private int GetTargetIndex()
	{
		if (Targets == null)
		{
			return 0;
		}

		// When complete, page 3 maps to index 1, shown as target 2. Otherwise page 3 maps to index
		// 2.
		return IsSACompleted ? _currentPage - 2 : _currentPage - 1;
	}
}
