using UnityEngine;
using UnityEngine.UI;

// UI部品にスプライトシートの画像を割り当てる
public static class UiSpriteUtil
{
	// The sheet holds four frames a button from theFirst: normal, highlighted, pressed, disabled.
	public static void SetupButtonS(Transform theButton, Sprite[] theSprites, int theFirst)
	{
		theButton.GetComponent<Image>().sprite = theSprites[theFirst];
		theButton.GetComponent<Button>().spriteState = new SpriteState
		{
			highlightedSprite = theSprites[theFirst + 1],
			pressedSprite = theSprites[theFirst + 2],
			disabledSprite = theSprites[theFirst + 3],
		};
	}

	// スライダー：背景、塗り、ノブ
	public static void SetupSliderT(Transform theSlider, Sprite[] theSprites)
	{
		theSlider.Find("Background").GetComponent<Image>().sprite = theSprites[0];
		theSlider.Find("Fill Area/Fill").GetComponent<Image>().sprite = theSprites[1];
		theSlider.Find("Handle Slide Area/Handle").GetComponent<Image>().sprite = theSprites[2];
	}

	// Every Toggle below theRoot, hidden ones too, gets its box and checkmark.
	public static void SetupTogglesT(Transform theRoot, Sprite[] theSprites)
	{
		foreach (var theToggle in theRoot.GetComponentsInChildren<Toggle>(true))
		{
			theToggle.transform.Find("Background").GetComponent<Image>().sprite = theSprites[0];
			theToggle.transform.Find("Background/Checkmark").GetComponent<Image>().sprite = theSprites[1];
		}
	}
}
