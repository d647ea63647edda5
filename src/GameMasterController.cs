/*
 * Drives startup and shutdown. Awake gives GlobalFader a start delegate that fades in over 0.5
 * seconds and then calls Opening. Opening starts the title animation, and its completion starts
 * OpeningSequence, which enables mouse clicks and the side buttons and then opens the game field.
 * Quitting disables clicks at once, then after a frame disables the buttons, closes the field and
 * waits 0.2 seconds for the tiles before quitting.
 */
using System.Collections;
using UnityEngine;

public class GameMasterController : MonoBehaviour
{
	// インスペクタ参照 ===========================================

	// ゲームフィールドコントローラ
	[SerializeField] private GameFieldController itsGameField;

	// タイトル（オープニング）制御
	[SerializeField] private TitleAction itsTitleAction;

	// 「終了」ボタンのスイッチ
	[SerializeField] private UiButtonSwitcher itsQuitButton;

	// その他スイッチ：操作説明、SEオン/オフ、ウィンドウサイズ
	[SerializeField] private UiButtonSwitcher itsHelpButton;
	[SerializeField] private UiButtonSwitcher itsAudioButton;
	[SerializeField] private UiButtonSwitcher itsWinSizeButton;

	// unity関数 ===========================================
	void Awake()
	{
		// フェーダー開始時に呼ばれる関数を渡す
		GlobalFader.SetStartDelegate(
			() => { GlobalFader.FadeIn(0.5f, Opening); }
		);
	}

	// 起動
	private void Opening()
	{
		// 文字のアニメーションを開始して、終端到達時のデリゲートを渡す
		itsTitleAction.StartTitle(() => { StartCoroutine(nameof(OpeningSequence)); });
	}

	// オープニングシーケンス
	private IEnumerator OpeningSequence()
	{
		// 1フレームだと反応遅れる
		yield return new WaitForSeconds(0.1f);

		// マウスクリック受信を有効
		GetComponent<MouseClickDispatcher>().SetActive(true);

		// スイッチの有効化
		itsQuitButton.SetInteractable(true);
		itsHelpButton.SetInteractable(true);
		itsAudioButton.SetInteractable(true);
		itsWinSizeButton.SetInteractable(true);

		yield return null;

		// ゲームフィールド開始
		itsGameField.OpenGame();
	}

	// 終了ボタン
	public void CommandQuit()
	{
		// マウスクリック受信を無効
		GetComponent<MouseClickDispatcher>().SetActive(false);

		StartCoroutine(nameof(QuitSequence));
	}

	// 終了シーケンス
	private IEnumerator QuitSequence()
	{
		yield return null;

		// スイッチの無効化
		itsQuitButton.SetInteractable(false);
		itsHelpButton.SetInteractable(false);
		itsAudioButton.SetInteractable(false);
		itsWinSizeButton.SetInteractable(false);

		// ゲームを閉じる
		itsGameField.CloseGame();

		// タイルの回転あるのでしばらく待ってから終了
		yield return new WaitForSeconds(0.2f);

		// Application.Quit does nothing in the Editor, so there the sequence only logs.
		if (Application.isEditor)
		{
			print("QUIT");
		}
		else
		{
			Application.Quit();
		}
	}
}
