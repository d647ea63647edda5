/*
 * Drives a volume slider. A slider change sets a target position, and a coroutine moves the
 * applied position toward that target at 4000 units per second while a test sound plays through
 * LoopAudio. The sequence keeps running while the left mouse button is held or the applied
 * position still trails the target. It then saves the volume and fades the test sound out. Start
 * copies the stored position into the slider without firing the slider's change event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AudioVolumeSettingSd : MonoBehaviour
{
    public Slider itsAudioVolumeSlider;
    public Text   itsAudioVolumeDisplay;
    public bool   isSelfAvail = false;

    private AudioVolumeManager itsAudioVolumeManager;
    private LoopAudio  itsLoopAudio;
    /// <summary>
    /// The value the user asked for. itsCurrentPosition is the value actually applied, and it
    /// trails this one.
    /// </summary>
    private float       itsTargetPosition;
    private float       itsCurrentPosition;
    private bool        isOperationAvail = false;
    private bool        isAudioTestOn = false;

    void Awake()
    {
        itsAudioVolumeManager = GetComponent<AudioVolumeManager>();
        itsLoopAudio = GetComponent<LoopAudio>();
    }

    void Start()
    {
        itsTargetPosition = itsAudioVolumeManager.RefVolumePosition();
        itsCurrentPosition = itsTargetPosition;
        itsAudioVolumeSlider.SetValueWithoutNotify(itsCurrentPosition);
        if (itsAudioVolumeDisplay)
        {
            // Positions 0..1000 are displayed as 0..100.
            itsAudioVolumeDisplay.text = (itsCurrentPosition / 10.0f).ToString("N0");
        }

        SetOperationAvail(isSelfAvail);
    }

    public void SetOperationAvail(bool theValue)
    {
        isOperationAvail = theValue;
        itsAudioVolumeSlider.interactable = theValue;
    }

    public void ChangeAudioVolume(float theValue)
    {
        if (isOperationAvail)
        {
            // Only the first change of a drag starts the test sound and the coroutine. Later
            // changes only move the target.
            if (!isAudioTestOn)
            {
                itsLoopAudio.PlayAudio(0.25f);
                isAudioTestOn = true;
                StartCoroutine("AudioTestSequence");
            }

            itsTargetPosition = theValue;
            if (itsAudioVolumeDisplay)
            {
                itsAudioVolumeDisplay.text = Mathf.RoundToInt(theValue / 10.0f).ToString();
            }
        }
    }

    IEnumerator AudioTestSequence()
    {
        while (Input.GetMouseButton(0) || itsTargetPosition != itsCurrentPosition)
        {
            if (itsTargetPosition != itsCurrentPosition)
            {
                if(itsTargetPosition < itsCurrentPosition)
                {
                    // At 4000 per second a full 0..1000 sweep takes a quarter second. The clamp on
                    // overshoot lands exactly on the target, so the != test in the loop can end.
                    itsCurrentPosition -= 4000.0f * Time.deltaTime;
                    if(itsCurrentPosition < itsTargetPosition)
                    {
                        itsCurrentPosition = itsTargetPosition;
                    }
                }
                else
                {
                    itsCurrentPosition += 4000.0f * Time.deltaTime;
                    if(itsTargetPosition < itsCurrentPosition)
                    {
                        itsCurrentPosition = itsTargetPosition;
                    }
                }
                itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentPosition));
            }
            yield return null;
        }
        // The short wait before saving and stopping lets the last volume be heard. A drag begun in
        // the wait starts a new sequence, which then saves and stops in place of this one.
        isAudioTestOn = false;
        yield return new WaitForSeconds(0.1f);
        if (!isAudioTestOn)
        {
            itsAudioVolumeManager.SavePrefs();
            itsLoopAudio.StopAudio(0.5f);
        }
   }
}
