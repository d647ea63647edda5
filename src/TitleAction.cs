/*
 * Shows a title image cut from a mask texture, along with the application version. On StartTitle
 * it waits half a second, fades both out, and hands control back through a callback. After the
 * callback runs the object destroys itself, so each instance shows the title only once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TitleAction : MonoBehaviour
{
    public Texture2D itsAlphaTexture;

    private Image  itsTitleImage;
    private Text   itsVersionText;
    private Action itsEndSignal;

    private void Awake()
    {
        Texture2D maskAlphaTexture = AlphaTextureUtil.MakeWhiteTexture(itsAlphaTexture);
        // The title sprite is the 256x128 region at the mask texture's bottom-left corner.
        Rect      theRect          = new(0, 0, 256, 128);
        Vector2   thePivot         = new(0.5f, 0.5f);
        float     theUnit          = 100.0f;
        uint      theExtrude       = 0;
        SpriteMeshType  theMeshType = SpriteMeshType.FullRect;

        itsTitleImage = transform.Find("TitleImage").GetComponent<Image>();
        itsTitleImage.sprite =
                Sprite.Create(maskAlphaTexture, theRect, thePivot, theUnit, theExtrude, theMeshType);
        itsTitleImage.enabled = true;

        itsVersionText = transform.Find("VersionText").GetComponent<Text>();
        itsVersionText.text = Application.version;
        itsVersionText.enabled = true;
    }

    public void StartTitle(Action theEndSignal)
    {
        itsEndSignal = theEndSignal;
        StartCoroutine("TitleSequence");
    }

    IEnumerator TitleSequence()
    {
        Color theColor = itsTitleImage.color;
        float  theAlpha = 1.0f;
        yield return new WaitForSeconds(0.5f);
        while (0 < theAlpha)
        {
            // At 10 alpha per second the fade lasts about 0.1 s, which is roughly 6 frames at 60
            // fps.
            theAlpha -= 10.0f * Time.deltaTime;
            theColor.a = Mathf.Max(theAlpha, 0);
            itsTitleImage.color = theColor;
            // The version text takes the image's RGB as well as its alpha.
            itsVersionText.color = theColor;
            yield return null;
        }
        // theEndSignal is invoked without a null check, and the object is destroyed only after it
        // returns.
        itsEndSignal();
        Destroy(gameObject);
    }
}
