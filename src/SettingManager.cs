/*
 * Shows one of two settings sub-panels, audio or window size, inside a shared panel. Awake puts
 * sprites on both sub-panels. OpenSetting activates the panel and the chosen sub-panel, enables
 * that sub-panel's control and then its close button. CloseSetting undoes these steps in reverse
 * order for the open type. Index 0 is audio and index 1 is window size, in itsSubPanel, in
 * itsCloseButton and in the switches.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour
{
    public AudioVolumeSettingSd  itsAudioVolumeSetting;
    public ScreenSizeSelectorTg  itsWinSizeSelector;
    public UiButtonSwitcher[]  itsCloseButton = new UiButtonSwitcher[2];

    private GameObject itsPanel;
    private GameObject[]       itsSubPanel  = new GameObject[2];
    /// <summary>
    /// -1 means no sub-panel is open. CloseSetting needs a prior OpenSetting, because -1 is not a
    /// valid array index.
    /// </summary>
    private int                itsSettingType = -1;


    private void Awake()
    {
        Sprite[] buttonS  = GameSpriteProvider.GetButtons();
        Sprite   uiFrameS = GameSpriteProvider.GetUiFrame();

        Transform thePanelRoot = transform.Find("SettingPanel");
        Transform theAudioRoot = thePanelRoot.Find("AudioSetting");
        Transform theWinSizeRoot = thePanelRoot.Find("WinSizeSetting");

        itsPanel = thePanelRoot.gameObject;
        itsSubPanel[0] = theAudioRoot.gameObject;
        itsSubPanel[1] = theWinSizeRoot.gameObject;

        thePanelRoot.GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();

        // オーディオメニュー
        theAudioRoot.GetComponent<Image>().sprite        = uiFrameS;
        theAudioRoot.Find("AudioLabel").GetComponent<Image>().sprite = GameSpriteProvider.GetAudioLabel();
        UiSpriteUtil.SetupSliderT(theAudioRoot.Find("AudioSlider"), GameSpriteProvider.GetSlider());
        UiSpriteUtil.SetupButtonS(theAudioRoot.Find("CloseButton"), buttonS, 28);

        // ウィンドウサイズ
        theWinSizeRoot.GetComponent<Image>().sprite = uiFrameS;
        theWinSizeRoot.Find("WinSizeLabel").GetComponent<Image>().sprite = GameSpriteProvider.GetWinSizeLabel();
        UiSpriteUtil.SetupButtonS(theWinSizeRoot.Find("CloseButton"), buttonS, 28);
        UiSpriteUtil.SetupTogglesT(theWinSizeRoot, GameSpriteProvider.GetToggle());
    }

    public void OpenSetting(int theType)
    {
        itsSettingType = theType;
        itsPanel.SetActive(true);
        // theType must be 0 or 1. It indexes both arrays before the switch runs, and the switch
        // ignores any other value.
        itsSubPanel[itsSettingType].SetActive(true);

        switch (itsSettingType)
        {
            case 0:
                itsAudioVolumeSetting.SetOperationAvail(true);
                break;
            case 1:
                itsWinSizeSelector.SetOperationAvail(true);
                break;
        }

        itsCloseButton[itsSettingType].SetInteractable(true);
    }

    public void CloseSetting()
    {
        // The close button goes inactive first, mirroring OpenSetting, where it is enabled last.
        itsCloseButton[itsSettingType].SetInteractable(false);

        switch (itsSettingType)
        {
            case 0:
                itsAudioVolumeSetting.SetOperationAvail(false);
                break;
            case 1:
                itsWinSizeSelector.SetOperationAvail(false);
                break;
        }

        itsPanel.SetActive(false);
        itsSubPanel[itsSettingType].SetActive(false);
        itsSettingType = -1;
    }
}
