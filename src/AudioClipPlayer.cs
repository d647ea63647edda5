/*
 * Plays short sound effects through static methods, so callers need no reference to the component.
 * Awake stores this instance and its AudioSource in static fields. Each Play method then calls
 * PlayOneShot with that instance's clip and volume, so none of them may run before Awake has.
 */
using UnityEngine;

// オーディオクリップを再生する
public class AudioClipPlayer : MonoBehaviour
{
	public AudioClip itsTileClip;
	public float itsTileVolume;

	public AudioClip itsSelectClip;
	public float itsSelectVolume;

	public AudioClip itsUndo1Clip;
	public float itsUndo1Volume;

	public AudioClip itsUndo2Clip;
	public float itsUndo2Volume;

	/// <summary>
	/// Reassigned by every Awake, so with several instances the last one to wake supplies all clips
	/// and volumes.
	/// </summary>
	private static AudioClipPlayer itsPlayerInstance;
	private static AudioSource itsAudio;

	// オーディオ再生部分を予め静的にしておいて呼び出しの煩雑さを軽減
	private void Awake()
	{
		itsPlayerInstance = this;
		itsAudio = GetComponent<AudioSource>();
	}

    public static void PlayTile()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsTileClip, itsPlayerInstance.itsTileVolume);
    }

    public static void PlaySelect()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsSelectClip, itsPlayerInstance.itsSelectVolume);
    }

    public static void PlayUndo1()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsUndo1Clip, itsPlayerInstance.itsUndo1Volume);
    }

    public static void PlayUndo2()
    {
        itsAudio.PlayOneShot(itsPlayerInstance.itsUndo2Clip, itsPlayerInstance.itsUndo2Volume);
    }
}
