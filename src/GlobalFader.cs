/*
 * Provides a scene-wide fader overlay through static methods that drive one Image and an optional
 * BoxCollider2D. A phase value gates each call. FadeIn runs only from CLOSE and ends in OPEN.
 * FadeOut runs only from OPEN and ends in CLOSE. FadeColor runs only from CLOSE and stays in
 * CLOSE. A refused call logs a message and invokes its callback at once. An accepted call stores
 * its callback, and SendDoneSignal fires it when the coroutine ends. The overlay starts opaque,
 * and after the opening delay it fires the callback set by SetStartDelegate.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GlobalFader : MonoBehaviour
{
    public float itsDelayTime;

    private Image              itsImage;
    private BoxCollider2D      itsCollider;

    /// <summary>
    /// This static state is shared by every caller. The last instance to run Awake supplies the
    /// coroutines and the Image.
    /// </summary>
    private static GlobalFader     itsInstance;
    private static Color           itsDefaultColor;
    private static Color           itsFadeColor;
    private static float           itsFadeSpeed;
    private static enumFaderPhase  itsPhase;
    private static Action          itsDoneSignal;

    private enum enumFaderPhase
    {
        INIT,
        CLOSE,
        OPEN,
        FADEIN,
        FADEOUT,
        FADECOLOR,
    }

    private void Awake()
    {
        itsInstance = this;

        itsImage    = GetComponent<Image>();
        itsCollider = GetComponent<BoxCollider2D>();

        // The editor color, including its alpha, becomes the default fade-out color. The overlay
        // itself is forced opaque so the scene starts covered.
        Color theColor   = itsImage.color;
        itsDefaultColor  = theColor;
        theColor.a       = 1.0f;
        itsImage.color   = theColor;
        itsImage.enabled = true;
        // When present, the collider stays enabled while the overlay covers the screen. It is
        // disabled only when FadeIn completes.
        if (itsCollider) itsCollider.enabled = true;
        itsPhase         = enumFaderPhase.CLOSE;
    }

    private void Start()
    {
        StartCoroutine("OpeningSequence");
    }
    private IEnumerator OpeningSequence()
    {
        if(0.0f < itsDelayTime)
        {
            yield return new WaitForSeconds(itsDelayTime);
        }
        else
        {
            yield return null;
        }
        // Fires whatever SetStartDelegate stored. The phase is still CLOSE, so that callback can
        // call FadeIn.
        SendDoneSignal();
    }

    public static void FadeIn(float theFadeTime, Action theDoneSignal)
    {
        if (enumFaderPhase.CLOSE == itsPhase)
        {
            // The fade time is clamped to 0.1..10 s, so the speed is 0.1..10 alpha per second; for
            // example, 0.5 s gives a speed of 2.
            itsFadeSpeed  = 1.0f / Mathf.Clamp(theFadeTime, 0.1f, 10.0f);
            itsDoneSignal = theDoneSignal;
            itsPhase      = enumFaderPhase.FADEIN;
            itsInstance.StartCoroutine("FadeInSequence");
        }
        else
        {
            print("GlobalFader: FadeIn denied");
            theDoneSignal?.Invoke();
        }
    }
    private IEnumerator FadeInSequence()
    {
        var theCurrentColor = itsImage.color;
        var theAlpha        = 1.0f;

        yield return null; // 透明化するとマウスカーソルの座標によって
        yield return null; // タイトル画面にボタンの選択状態が表示されてしまうため
                           // 対策として2フレーム後にフェードインを開始する
        while (0.0f < theAlpha)
        {
            // Alpha starts from 1 whatever the image's current alpha is. At speed 2 and 60 fps it
            // drops about 0.033 per frame, so the fade takes about 30 frames.
            theAlpha                -= itsFadeSpeed * Time.deltaTime;
            theCurrentColor.a       =  Mathf.Max(theAlpha, 0.0f);
            itsImage.color          =  theCurrentColor;
            yield return null;
        }
        // The image and collider are turned off only once fully transparent. The phase then
        // becomes OPEN, so a FadeOut can be accepted.
        itsImage.enabled = false;
        if (itsCollider) itsCollider.enabled = false;
        itsPhase         = enumFaderPhase.OPEN;
        SendDoneSignal();
    }

    public static void FadeOut(float theFadeTime, Action theDoneSignal)
    {
        FadeOut(theFadeTime, itsDefaultColor, theDoneSignal);
    }
    public static void FadeOut(float theFadeTime, Color theTargetColor, Action theDoneSignal)
    {
        if (enumFaderPhase.OPEN == itsPhase)
        {
            itsFadeColor  = theTargetColor;
            itsFadeSpeed  = 1.0f / Mathf.Clamp(theFadeTime, 0.1f, 10.0f);
            itsDoneSignal = theDoneSignal;
            itsPhase      = enumFaderPhase.FADEOUT;
            itsInstance.StartCoroutine("FadeOutSequence");
        }
        else
        {
            print("GlobalFader: FadeOut denied");
            theDoneSignal?.Invoke();
        }
    }
    private IEnumerator FadeOutSequence()
    {
        // The target color's own alpha is overwritten as it rises from 0 to 1, so only its RGB
        // matters here.
        var theCurrentColor = itsFadeColor;
        var theAlpha        = 0.0f;

        // The collider is enabled before the two-frame wait, while the image only appears after
        // it.
        if (itsCollider) itsCollider.enabled = true;
        yield return null; // 不透過状態にするとマウスカーソルの座標によって
        yield return null; // マウスボタンダウンが発生してしまうため
                           // 対策として2フレーム後にフェードアウトを開始する
        itsImage.enabled    = true;
        while (theAlpha < 1.0f)
        {
            theAlpha                +=  itsFadeSpeed * Time.deltaTime;
            theCurrentColor.a       =  Mathf.Min(theAlpha, 1.0f);
            itsImage.color          =  theCurrentColor;
            yield return null;
        }
        itsPhase = enumFaderPhase.CLOSE;
        SendDoneSignal();
    }

    public static void FadeColor(float theFadeTime, Color theTargetColor, Action theDoneSignal)
    {
        if (enumFaderPhase.CLOSE == itsPhase)
        {
            itsFadeColor  = theTargetColor;
            itsFadeSpeed  = 1.0f / Mathf.Clamp(theFadeTime, 0.1f, 10.0f);
            itsDoneSignal = theDoneSignal;
            itsPhase      = enumFaderPhase.FADECOLOR;
            itsInstance.StartCoroutine("FadeColorSequence");
        }
        else
        {
            print("GlobalFader: FadeColor denied");
            theDoneSignal?.Invoke();
        }
    }
    private IEnumerator FadeColorSequence()
    {
        Color theStartColor = itsImage.color;
        float theRate       = 0.0f;

        yield return null; // 不透過状態ではマウスカーソルの座標がMAPに被りやすいため
        yield return null; // 対策として2フレーム後にフェードアウトを開始する

        while (theRate < 1.0f)
        {
            theRate += itsFadeSpeed * Time.deltaTime;
            // The lerp blends every channel, alpha included, from the color at the start.
            // Color.Lerp clamps the rate, so an overshoot past 1 on the last frame lands exactly
            // on the target.
            itsImage.color = Color.Lerp(theStartColor, itsFadeColor, theRate);
            yield return null;
        }
        itsPhase = enumFaderPhase.CLOSE;
        SendDoneSignal();
    }

    void SendDoneSignal()
    {
        if(null != itsDoneSignal)
        {
            // The stored callback is cleared before it runs. This lets a callback start another
            // fade and store a new callback without that callback being wiped afterwards.
            Action theWork = itsDoneSignal;
            itsDoneSignal  = null;
            theWork();
        }
    }

    public static void SetDefaultColor(Color theColor)
    {
        itsDefaultColor = theColor;
    }

    /// <summary>
    /// Sets the callback that OpeningSequence fires. It has to be set before that coroutine reaches
    /// SendDoneSignal, and an accepted fade request replaces it.
    /// </summary>
    public static void SetStartDelegate(Action theDoneSignal)
    {
        itsDoneSignal  = theDoneSignal;
    }
}
