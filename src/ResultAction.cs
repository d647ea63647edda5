/*
 * Start logs a fixed message, and ShowResult takes a clear flag without acting on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultAction : MonoBehaviour
{
    // 付属品のリソース参照
    private Image itsResultImage;

    // Use this for initialization
    void Start()
    {
        print("ResultAction");
    }

    public void ShowResult(bool theClearFlag)
    {
    }

}
