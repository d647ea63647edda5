/*
 * Applies sprites from the shared button sheet to the named child buttons and sets the dead-end
 * label, then removes itself, since this setup is needed only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSpriteSetup : MonoBehaviour
{
    void Awake()
    {
        Sprite[] buttonS = GameSpriteProvider.GetButtons();

        Transform theController  = transform;

        // The last argument is a start index into the button sheet. The First/Last and Prev/Next
        // pairs each share one index.
        UiSpriteUtil.SetupButtonS(theController.Find("QuitButton"), buttonS, 00);
        UiSpriteUtil.SetupButtonS(theController.Find("HelpButton"), buttonS, 04);
        UiSpriteUtil.SetupButtonS(theController.Find("StartButton"), buttonS, 08);
        UiSpriteUtil.SetupButtonS(theController.Find("FirstButton"), buttonS, 16);
        UiSpriteUtil.SetupButtonS(theController.Find("PrevButton"), buttonS, 12);
        UiSpriteUtil.SetupButtonS(theController.Find("NextButton"), buttonS, 12);
        UiSpriteUtil.SetupButtonS(theController.Find("LastButton"), buttonS, 16);
        UiSpriteUtil.SetupButtonS(theController.Find("AudioButton"), buttonS, 20);
        UiSpriteUtil.SetupButtonS(theController.Find("WinSizeButton"), buttonS, 24);

        theController.Find("DeadendDisplay").GetComponent<Image>().sprite = GameSpriteProvider.GetDeadendLabel();

        // Only this component is destroyed, so the GameObject and its children stay in place.
        Destroy(this);
    }
}
