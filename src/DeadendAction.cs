/*
 * Shows or hides the dead-end image by toggling the Image component taken in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// デッドエンド表示用
public class DeadendAction : MonoBehaviour
{
	private  Image itsImage;

	private void Awake()
	{
		itsImage = GetComponent<Image>();

	}

	// 表示管理
	public void ShowDeadend(bool theValue)
	{
		itsImage.enabled = theValue;
	}
}
