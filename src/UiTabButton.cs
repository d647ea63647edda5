using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page tabs: the chosen tab is shown as a non-interactable button, and the delegate gets its index.
/// </summary>
public class UiTabButton : MonoBehaviour
{
	public Button[] itsTabButton;

	private Action<int> itsSelectSignal;

	void Start()
	{
		// 最初のページを選択
		SelectTab(0);
	}

	public void SetDelegate(Action<int> theSelectSignal)
	{
		itsSelectSignal = theSelectSignal;
	}

	// 各タブのクリック
	public void SelectTab(int theIndex)
	{
		for (int i = 0; i < itsTabButton.Length; i++)
		{
			itsTabButton[i].interactable = (i != theIndex);
		}
		itsSelectSignal(theIndex);
	}
}
