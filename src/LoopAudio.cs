/*
 * Plays the AudioSource on this object with a fade in and fade out, scaling the volume it had at
 * Start. PlayAudio and StopAudio only set the phase, rate and speed. One PlaySequence coroutine
 * applies the ramp each frame. The coroutine starts on a PlayAudio from OFF and runs until the
 * volume reaches zero in STOP, then stops the source and returns the phase to OFF.
 */
using System.Collections;
using UnityEngine;

public class LoopAudio : MonoBehaviour
{
    private AudioSource itsAudioSource;
    /// <summary>
    /// The editor volume. itsVolumeRate, in 0..1, scales it.
    /// </summary>
    private float       itsBaseVolume;
    private float       itsVolumeRate;
    private float       itsVolumeSpeed;
    private enumLoopAudioPhase  itsPhase; 
    private bool        isActive;

    private enum enumLoopAudioPhase
    {
        OFF,
        START,
        ON,
        STOP,
    }

    // Start is called before the first frame update
    void Start()
    {
        itsAudioSource = GetComponent<AudioSource>();
        // PlayAudio relies on these values, so it must not be called before this Start has run.
        itsBaseVolume = itsAudioSource.volume;
    }

    public void PlayAudio(float theDelay)
    {
        switch (itsPhase)
        {
            case enumLoopAudioPhase.OFF:
                itsPhase = enumLoopAudioPhase.START;
                if (0.0f < theDelay)
                {
                    itsVolumeRate = 0.0f;
                    itsVolumeSpeed = 1.0f / theDelay;
                }
                else
                {
                    itsVolumeRate = 1.0f;
                    itsVolumeSpeed = 1.0f;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                StartCoroutine("PlaySequence");
                break;
            // A play request during a fade-out reverses the fade from the current rate without
            // restarting the source or the coroutine. Calls made in START or ON are ignored.
            case enumLoopAudioPhase.STOP:
                itsPhase = enumLoopAudioPhase.START;
                if (0.0f < theDelay)
                {
                    itsVolumeSpeed = 1.0f / theDelay;
                }
                else
                {
                    // A zero delay jumps straight to full volume.
                    itsVolumeRate = 1.0f;
                    itsVolumeSpeed = 1.0f;
                }
                itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                break;
        }
    }

    public void StopAudio(float theDelay)
    {
        switch(itsPhase)
        {
            case enumLoopAudioPhase.START:
            case enumLoopAudioPhase.ON:
                itsPhase = enumLoopAudioPhase.STOP;
                if (0.0f < theDelay)
                {
                    // The rate keeps its current value. A 0.5 s delay from full volume takes 0.5
                    // s, but from half volume it takes only 0.25 s.
                    itsVolumeSpeed = 1.0f / theDelay;
                }
                else
                {
                    // With no delay the rate is already 0. On its next pass the coroutine pushes
                    // it below zero, which ends playback.
                    itsVolumeRate = 0.0f;
                    itsVolumeSpeed = 1.0f;
                }
                break;
        }
    }

    IEnumerator PlaySequence()
    {
        itsAudioSource.Play();
        isActive = true;
        while (isActive)
        {
            switch(itsPhase)
            {
                case enumLoopAudioPhase.START :
                    itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
                    if (1.0f < itsVolumeRate)
                    {
                        itsVolumeRate = 1.0f;
                        itsPhase = enumLoopAudioPhase.ON;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
                case enumLoopAudioPhase.STOP :
                    itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
                    if (itsVolumeRate < 0.0f)
                    {
                        itsVolumeRate = 0.0f;
                        isActive = false;
                    }
                    itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
                    break;
            }
            // Skipping the yield on the last pass stops and resets the source in the same frame
            // the volume reaches zero.
            if(isActive) yield return null;
        }
        itsAudioSource.Stop();
        itsPhase = enumLoopAudioPhase.OFF;
    }
}
