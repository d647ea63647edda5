/*
 * Drives a group of window-size toggles from ScreenManager's state and turns toggle clicks into
 * resize calls. Toggles are read by position. All but the last two carry a size label such as
 * 1280×720, and the second to last stands for full screen. The last is hidden and shows only when
 * the window matches no listed size. A per-frame coroutine refreshes the toggles when
 * ScreenManager's settle counter advances or full screen flips, and SetOperationAvail gates every
 * user action.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenSizeSelectorTg : MonoBehaviour 
{
	public Toggle[]	itsWindowSizeToggle;
	public Button		itsFitWindowButton;
	public bool			isSelfAvail = false;
	public int itsFitScale = 1;

	private UiToggleSwitcher[]	itsToggleSwitcher;
	private UiButtonSwitcher		itsFitButtonSwitcher;
	private bool[]							itsToggleStatus;
	private int									itsEntryCount;
	private Text								itsUnknownText = null;
	private	Vector2Int[]				itsWindowSizeTable;
	private int									itsCurrentEntry = -1;
	private bool								isUnknownSize = false;
	private bool								isOperationAvail = false;
	private bool								isFullScreen = false;

	void Awake()
	{
		// Labels split on the multiplication sign or a lowercase x; at least two toggles are
		// needed, since the size table holds two fewer entries.
		char[]	theSeparator = new char[]{'×', 'x'};

		 itsEntryCount = itsWindowSizeToggle.Length;
		itsToggleSwitcher = new UiToggleSwitcher[itsEntryCount];
		itsToggleStatus = new bool[itsEntryCount];
		for(int i = 0;i < itsEntryCount;i++)
		{
			itsToggleSwitcher[i] = itsWindowSizeToggle[i].GetComponent<UiToggleSwitcher>();
			itsToggleStatus[i] = false;
		}
		itsWindowSizeTable = new Vector2Int[itsEntryCount - 2];
		for(int i = 0;i < itsEntryCount - 2;i++)
		{
			// Each size toggle needs a child named Label whose text parses as two integers, e.g.
			// 1280×720 gives (1280, 720); other text throws in int.Parse.
			Text	theText = itsWindowSizeToggle[i].transform.Find("Label").GetComponent<Text>();
			string[]	theSubString = theText.text.Split(theSeparator);
			int	theW = int.Parse(theSubString[0]);
			int	theH = int.Parse(theSubString[1]);
			itsWindowSizeTable[i] = new Vector2Int(theW, theH);
		}
		itsUnknownText = itsWindowSizeToggle[itsEntryCount - 1].transform.Find("Label").GetComponent<Text>();
		itsWindowSizeToggle[itsEntryCount - 1].gameObject.SetActive(false);

		// The unknown-size entry never becomes interactable, since later loops stop before it.
		SetInteractable(itsEntryCount - 1, false);
	}

	IEnumerator Start ()
	{
		// Starts below ScreenManager's counter so the first frame always refreshes.
		int		theCheckCount = -1;
		itsFitButtonSwitcher = itsFitWindowButton?.GetComponent<UiButtonSwitcher>();

		SetOperationAvail(isSelfAvail);

		while(true)
		{
			int		theCount = ScreenManager.RefCheckCount();
			if(theCheckCount < theCount)
			{
				SetToggles();
				theCheckCount = theCount;
			}
			else if(isFullScreen != ScreenManager.RefFullScreen())
			{
				SetToggles();
			}
			yield return null;
		}
	}
	public void SetOperationAvail(bool theValue)
	{
		isOperationAvail = theValue;
		for(int i = 0;i < itsEntryCount - 1;i++)
		{
			SetInteractable(i, theValue && (itsToggleStatus[i] == false));
		}
		// The fit button is usable only when operations are allowed, the size is unlisted and the
		// window is not already fitted.
		bool	isEnable = theValue && isUnknownSize && (ScreenManager.GetFitState(itsFitScale) == false);
		if(itsFitButtonSwitcher)
		{
			itsFitButtonSwitcher.SetInteractable(isEnable);
		}
		else if(itsFitWindowButton)
		{
			itsFitWindowButton.interactable = isEnable;
		}
	}
	private void SetToggles()
	{
		Vector2Int theCurrentSize = ScreenManager.GetCurrentSize();
		isFullScreen = ScreenManager.RefFullScreen();
		int theNewEntry;
		if(isFullScreen)
		{
			// Full screen selects the full-screen entry whatever the current size.
			theNewEntry = itsEntryCount - 2;
		}
		else
		{
			theNewEntry = itsEntryCount - 1;
			for(int i = 0;i < itsEntryCount - 2;i++)
			{
				if(itsWindowSizeTable[i] == theCurrentSize)
				{
					theNewEntry = i;
					break;
				}
			}
		}
		itsCurrentEntry = theNewEntry;

		for(int i = 0;i < itsEntryCount - 1;i++)
		{
			itsToggleStatus[i] = (i == itsCurrentEntry);
			SetStatus(i, itsToggleStatus[i]);
			SetInteractable(i, isOperationAvail && (itsToggleStatus[i] == false));
		}

		if(itsCurrentEntry == itsEntryCount - 1)
		{
			if(!isUnknownSize)
			{
				isUnknownSize = true;
				itsWindowSizeToggle[itsEntryCount - 1].gameObject.SetActive(true);
			}
			// Shows the actual size with an asterisk, e.g. 1500×720*.
			itsUnknownText.text = theCurrentSize[0].ToString() + "×"
													+ theCurrentSize[1].ToString() + "*";
			bool	isEnable = ScreenManager.GetFitState(itsFitScale) == false;
			if(itsFitButtonSwitcher)
			{
				itsFitButtonSwitcher.SetInteractable(isEnable);
			}
			else if(itsFitWindowButton)
			{
				itsFitWindowButton.interactable = isEnable;
			}
		}
		else
		{
			if(isUnknownSize)
			{
				isUnknownSize = false;
				itsUnknownText.text = "";
				itsWindowSizeToggle[itsEntryCount - 1].gameObject.SetActive(false);
			}
			if(itsFitButtonSwitcher)
			{
				itsFitButtonSwitcher.SetInteractable(false);
			}
			else if(itsFitWindowButton)
			{
				itsFitWindowButton.interactable = false;
			}
		}
	}
	public void ResizeWindow(int theIndex)
	{
		if(!isOperationAvail) return;
		if(!itsWindowSizeToggle[theIndex].isOn) return;	// 0.3.1 On時のみ操作可能に
		if(theIndex == itsCurrentEntry) return;
		// The clicked toggle is switched back off; it turns on only when SetToggles later finds
		// the settled size matching it.
		SetStatus(theIndex, false);

		if(Application.isEditor)
		{
			print("Resize Window " + itsCurrentEntry.ToString() + " to " + theIndex.ToString());
		}
		else
		{
			if(theIndex < itsEntryCount - 2)
			{
				ScreenManager.ResizeWindow(itsWindowSizeTable[theIndex]);
			}
			else if(theIndex == itsEntryCount - 2)
			{
				// Passes itsFitScale, so 1 gives the largest unit multiple fitting the desktop and
				// 0 the standard size.
				ScreenManager.FullScreenWindow(itsFitScale);
			}
		}
	}
	public void FitWindow()
	{
		if(!isOperationAvail) return;
		if(Application.isEditor)
		{
			print("FitWindow");
		}
		else
		{
			ScreenManager.FitWindow(itsFitScale);
		}
	}
	public void ResetWindow()
	{
		if(!isOperationAvail) return;
		if(Application.isEditor)
		{
			print("ResetWindow");
		}
		else
		{
			ScreenManager.ResetWindow();
		}
	}
	/// <summary>
	/// A UiToggleSwitcher on the toggle, when present, receives the call instead of the Toggle
	/// itself.
	/// </summary>
	private void SetInteractable(int theIndex, bool theValue)
	{
		if(itsToggleSwitcher[theIndex])
		{
			itsToggleSwitcher[theIndex].SetInteractable(theValue);
		}
		else
		{
			itsWindowSizeToggle[theIndex].interactable = theValue;
		}
	}
	private void SetStatus(int theIndex, bool theValue)
	{
		if(itsToggleSwitcher[theIndex])
		{
			itsToggleSwitcher[theIndex].SetIsOn(theValue);
		}
		else
		{
			// SetIsOnWithoutNotify changes the state without raising the toggle's onValueChanged
			// event.
			itsWindowSizeToggle[theIndex].SetIsOnWithoutNotify(theValue);
		}
	}
}
