/*
 * Runs a four-page help panel. Awake skins the panel from shared sprite sets and registers
 * PageMove with the tab buttons. Opening fades out to itsFadeColor, builds the page sprites on
 * first use, shows the panel and fades back in, then enables the close button. Closing disables
 * the close button first, then fades out, hides the panel and fades in, with each step chained
 * through GlobalFader callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour
{
    public Texture2D itsAlphaTexture;
    public UiButtonSwitcher itsCloseButton;

    private readonly float    itsFadeTime  = 0.1f;
    private readonly Color    itsFadeColor = new(0.13333f, 0.40000f, 0.2f, 1.00000f);
    private          GameObject itsPanel;
    private          Image      itsContent;
    private          Sprite[]   itsHelpContents;
    /// <summary>
    /// Kept even before the sprites exist, so the page chosen first is shown once MakeSprites runs.
    /// </summary>
    private          int        itsCurrentPage;

    private void Awake()
    {
        var       boardTableS = GameSpriteProvider.GetTab();
        Sprite    planeSprite = GameSpriteProvider.GetPlane();
        Transform panelRoot   = transform.Find("HelpPanel");
        Transform backRoot    = panelRoot.Find("ButtonBack");

        itsPanel = panelRoot.gameObject;

        panelRoot.GetComponent<Image>().sprite = planeSprite;
        backRoot.GetComponent<Image>().sprite = planeSprite;

        backRoot.Find("PageLine").GetComponent<Image>().sprite = boardTableS[4];

        UiSpriteUtil.SetupButtonS(backRoot.Find("PageButton1"), boardTableS, 0);
        UiSpriteUtil.SetupButtonS(backRoot.Find("PageButton2"), boardTableS, 0);
        UiSpriteUtil.SetupButtonS(backRoot.Find("PageButton3"), boardTableS, 0);
        UiSpriteUtil.SetupButtonS(backRoot.Find("PageButton4"), boardTableS, 0);

        UiSpriteUtil.SetupButtonS(backRoot.Find("CloseButton"), GameSpriteProvider.GetButtons(), 28);

        itsContent = panelRoot.Find("HelpContent").GetComponent<Image>();

        GetComponent<UiTabButton>().SetDelegate(PageMove);
    }

    private void PageMove(int thePage)
    {
        itsCurrentPage = thePage;
        if (null != itsHelpContents)
        {
            // Before the first opening there are no sprites, so only the page number is recorded.
            itsContent.sprite = itsHelpContents[thePage];
        }
    }

    private void MakeSprites()
    {
        Vector2         thePivot = new(0.5f, 0.5f);
        float           theUnit = 100.0f;
        SpriteMeshType theMeshType = SpriteMeshType.FullRect;

        itsHelpContents = new Sprite[4];

        // コンテンツ
        var maskAlphaTexture = AlphaTextureUtil.MakeWhiteTexture(itsAlphaTexture);
        // Pages are 512x480 cells in a 2x2 grid, and index y * 2 + x numbers them. Rect y counts
        // from the texture's bottom, so y = 0 takes rows 544..1024 and y = 1 takes rows 64..544.
        // The texture therefore has to be at least 1024x1024.
        for (var x = 0; 2 > x; ++x)
        {
            for (var y = 0; 2 > y; ++y)
            {
                var theIndex = y * 2 + x;
                Rect theRect = new(x * 512, 544 - y * 480, 512, 480);
                itsHelpContents[theIndex] = Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, 0, theMeshType);
            }
        }
        itsContent.sprite = itsHelpContents[itsCurrentPage];

        // ボタン
        Transform thePanel = transform.Find("HelpPanel").Find("ButtonBack");
        {
            // Four 120x60 page labels sit along the bottom strip at 128-pixel steps (x = 4, 132,
            // 260, 388), below the page cells, which start at y 64.
            Rect theRect = new(4, 2, 120, 60);
            thePanel.Find("PageLabel1").GetComponent<Image>().sprite = Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, 0, theMeshType);
        }
        {
            Rect theRect = new(132, 2, 120, 60);
            thePanel.Find("PageLabel2").GetComponent<Image>().sprite = Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, 0, theMeshType);
        }
        {
            Rect theRect = new(260, 2, 120, 60);
            thePanel.Find("PageLabel3").GetComponent<Image>().sprite = Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, 0, theMeshType);
        }
        {
            Rect theRect = new(388, 2, 120, 60);
            thePanel.Find("PageLabel4").GetComponent<Image>().sprite = Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, 0, theMeshType);
        }
    }

    public void OpenHelp()
    {
        // Each step runs as the previous fade's callback, so the panel changes only while the
        // screen is covered. If the fader refuses a fade, it calls the step at once.
        GlobalFader.FadeOut(itsFadeTime, itsFadeColor, OpenHelpStep1);
    }
    private void OpenHelpStep1()
    {
        // オープニングの最中に読み込みがあるとスペックの低い端末ではカクつくため初回表示時に生成する
        if (null == itsHelpContents) MakeSprites();

        itsPanel.SetActive(true);
        GlobalFader.FadeIn(itsFadeTime, OpenHelpStep2);
    }
    private void OpenHelpStep2()
    {
        itsCloseButton.SetInteractable(true);
    }

    public void CloseHelp()
    {
        itsCloseButton.SetInteractable(false);
        GlobalFader.FadeOut(itsFadeTime, itsFadeColor, CloseHelpStep1);
    }
    void CloseHelpStep1()
    {
        itsPanel.SetActive(false);
        // No callback is passed, so the close flow ends once the screen has cleared.
        GlobalFader.FadeIn(itsFadeTime, null);
    }
}
