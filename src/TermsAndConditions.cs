/*
 * Pages through a terms panel one page at a time with next, back and accept buttons, and stores
 * the outcome in a toggle. Closing sets the toggle to false and accepting sets it to true. Opening
 * and either way of leaving return to the first page with only Next shown.
 */
using UnityEngine;

public class TermsAndConditions : MonoBehaviour 
{
	public GameObject togglePanel;
	public GameObject[] pages;
	public UIToggle acceptToggle;
	public  GameObject nextButton;
	public  GameObject backButton;
	public  GameObject acceptButton;

	int currentPage = 0;

	public void OpenTerms()
	{
		Reset();
		togglePanel.SetActive (true);
	}

	public void CloseTerms()
	{
		acceptToggle.value = false;
		Reset();
		togglePanel.SetActive (false);
	}

	public void AcceptTerms()
	{
		acceptToggle.value = true;
		Reset ();
		togglePanel.SetActive (false);
	}

	private void Reset()
	{
		nextButton.SetActive (true);
		backButton.SetActive (false);
		acceptButton.SetActive (false);

		// Hides whichever page was showing before going back to page 0, so only one page stays
		// active.
		pages [currentPage].SetActive (false);
		currentPage = 0;
		pages [currentPage].SetActive (true);
	}

	public void NextPage()
	{
		if (currentPage == 0) 
		{
			backButton.SetActive (true);
		}

		pages [currentPage].SetActive (false);
		currentPage++;
		pages [currentPage].SetActive (true);
		
		// On the last page Next is swapped for Accept; with three pages, reaching index 2 shows
		// Accept.
		if (currentPage == pages.Length - 1) 
		{
			nextButton.SetActive(false);
			acceptButton.SetActive(true);
		} 
		else if (!nextButton.activeInHierarchy) 
		{
			nextButton.SetActive (true);
		}
	}

	public void BackPage()
	{
		if (currentPage != 0) 
		{
			if (currentPage == pages.Length - 1) 
			{
				nextButton.SetActive (true);
				acceptButton.SetActive(false);
			}

			pages [currentPage].SetActive (false);
			currentPage--;
			pages [currentPage].SetActive (true);
			
			if (currentPage == 0) 
			{
				backButton.SetActive (false);
			} 
			else if (!backButton.activeInHierarchy) 
			{
				backButton.SetActive (true);
			}
		}
	}
}
