using UnityEngine;
using UnityEngine.UI;

// トグルの有効/無効とチェック状態を切り替える
public class UiToggleSwitcher : MonoBehaviour
{
	public void SetInteractable(bool theValue)
	{
		GetComponent<Toggle>().interactable = theValue;
	}

	// Sets the check without sending onValueChanged.
	public void SetIsOn(bool theValue)
	{
		GetComponent<Toggle>().SetIsOnWithoutNotify(theValue);
	}
}
