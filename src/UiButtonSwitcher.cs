using UnityEngine;
using UnityEngine.UI;

// ボタンの有効/無効を切り替える
public class UiButtonSwitcher : MonoBehaviour
{
	// The Button is looked up at each call, since a switcher on a hidden panel is called before its Awake.
	public void SetInteractable(bool theValue)
	{
		GetComponent<Button>().interactable = theValue;
	}
}
