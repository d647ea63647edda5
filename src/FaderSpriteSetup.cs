/*
 * Replaces this object's Image sprite with the provider's plain sprite, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaderSpriteSetup : MonoBehaviour
{
	// ゲーム用アトラスから、全領域が白い場所のスプライトを見つけて、fader用のスプライト置き換え用
	private void Awake()
	{
		GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();
		Destroy(this);
	}
}
