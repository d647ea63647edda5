/*
 * Keeps a volume knob position in 0..1000, optionally loads and saves it through PlayerPrefs, and
 * maps it to AudioListener.volume on a logarithmic curve so that low positions change loudness
 * gently.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour
{
    public string itsPrefsKey;
    public int    itsDefaultPosition;

    private int itsCurrentPosition;

    private void Awake()
    {
        if(0 < itsPrefsKey.Length)
        {
            // Values read from PlayerPrefs are clamped as well, so a stored value outside 0..1000
            // cannot leave that range.
            itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
        }
        else
        {
            itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
        }
        SetAudioVolume(itsCurrentPosition);
    }

    // ノブポジション設定
    public void SetVolumePosition(int thePosition)
    {
        itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
        SetAudioVolume(itsCurrentPosition);
    }

    // リニア値をスライダー値に変換して返す
    public int LinearToPosition(float theLinearPosition)
    {
        // Inverse of SetAudioVolume: linear 0 gives log101(1) = 0, linear 1 gives log101(101) ×
        // 1000 = 1000, and linear 0.5 gives log101(51) ≈ 0.852, so 852. The result is not clamped.
        return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100.0f + 1.0f, 101.0f) * 1000.0f);
    }

    public int RefVolumePosition()
    {
        return itsCurrentPosition;
    }

    public void SavePrefs()
    {
        if (0 < itsPrefsKey.Length)
        {
            PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
        }
    }

    // set sound volume
    void SetAudioVolume(int thePosition)
    {
        // Position 1000 gives (101 − 1) / 100 = 1, position 0 gives 0, and position 500 gives
        // (√101 − 1) / 100 ≈ 0.09.
        AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101.0f, thePosition * 0.001f) - 1.0f) / 100.0f);
    }
}
