/*
 * Controls one triangle tile that holds a digit 0 to 9, shown through two SpriteRenderers, with a
 * phase machine driven by clicks. Clicking a WAIT tile asks its neighbours through TestNeighbor.
 * Each neighbour in WAIT within 1 of it turns SELECT2, the clicked tile turns SELECT1, and the
 * field blocks the remaining WAIT tiles. Clicking a SELECT2 tile adds the selector's number modulo
 * 10 and calls TileOut on the selector, which drops to 0, unblocks the field and calls GameStep.
 * itsActiveFlag gates all display, and SetNumber restores numbers from history.
 */
using System.Collections;
using UnityEngine;

// スライダーパズルに登場するタイルクラス
public class GameTileController : MonoBehaviour
{
	// ワーク変数 ===========================================

	// タイルの表示部分の描画レンダラ
	private SpriteRenderer itsBodyRenderer;

	// タイルの表示部分の数字レンダラ
	private SpriteRenderer itsDigitRenderer;

	// マウスクリック受信部
	private MouseClickReceiver itsClickReceiver;

	// 隣接タイル
	private GameTileController[] itsNeighbor = new GameTileController[3];

	// コントローラ本体とタイル自身のid
	private GameFieldController itsGameField;
	/// <summary>
	/// Index into the field's arrays, set by SetOwner.
	/// </summary>
	private int itsId;

	// 状態管理
	private int itsNumber;
	/// <summary>
	/// The selecting tile's number and slot index, stored by TestNeighbor and used when this tile
	/// is clicked in SELECT2.
	/// </summary>
	private int itsSelectNumber;
	private int itsSelectNeighbor;
	private enumTilePhase itsPhase;
	private bool itsActiveFlag;

	private enum enumTilePhase
	{
		INIT,       // 初期化中
		STANDBY,    // 何もない状態
		WAIT,       // 移動可能
		SELECT1,    // 移動可能を選択
		SELECT2,    // 数字を加減算する対象を選択中
		BLOCK,      // ブロック中
		OUT,        // 演出中：いなくなっていく
	}

	// 静的領域 ============================================
	
	// 数字スプライトへの参照
	// （インスタンスからの設定用に静的にしている）
	private static Sprite[] itsDigitSprite = null;

	// 各状態の色
	private static readonly Color itsWaitColor = new Color(238.0f / 255.0f, 238.0f / 255.0f, 238.0f / 255.0f, 1.0f);
	private static readonly Color itsSelect1Color = new Color(204.0f / 255.0f, 187.0f / 255.0f, 187.0f / 255.0f, 1.0f);
	private static readonly Color itsSelect2Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private static readonly Color itsBlockColor = new Color(85.0f / 255.0f, 85.0f / 255.0f, 85.0f / 255.0f, 1.0f);

	private void Start()
	{
		// タイル表面、数字の部品を検索
		var theBodyTransform = transform.Find("TileBody");
		var theDigitTransform = transform.Find("TileDigit");

		// 下向きタイルなら反転
		if (GetComponent<TriangleTile>().RefInvert())
		{
			// Downward tiles rotate the body 180 degrees and place the digit above the centre
			// instead of below.
			theBodyTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
			theDigitTransform.localPosition = new Vector3(0.0f, 1.8f, -0.1f);
		}
        else
        {
			theDigitTransform.localPosition = new Vector3(0.0f, -1.8f, -0.1f);
		}

		itsBodyRenderer = theBodyTransform.GetComponent<SpriteRenderer>();
		itsBodyRenderer.sprite = GameSpriteProvider.GetTileBody();

		itsBodyRenderer.enabled = false;

		// 数字スプライトのnullチェック：はじめの一回目の処理
		if (itsDigitSprite == null)
		{
			// Shared by all tiles, so the provider's array is fetched once.
			itsDigitSprite = GameSpriteProvider.GetTileDigit();
		}
		itsDigitRenderer = theDigitTransform.GetComponent<SpriteRenderer>();
		itsDigitRenderer.sprite = itsDigitSprite[itsNumber];
		itsDigitRenderer.enabled = false;

		// 入力受け付けシステム
		itsClickReceiver = theBodyTransform.GetComponent<MouseClickReceiver>();
		// Only the first delegate slot is used.
		itsClickReceiver.SetDelegate(MouseClicked, null, null, null);

		// 隣接タイルを記録しておく
		var theNeighbors = GetComponent<TriangleTile>().GetNeighbor();
		// Neighbour slots keep the TriangleTile order, and the field's neighbour table mirrors
		// them.
		itsNeighbor[0] = theNeighbors[0]?.GetComponent<GameTileController>();
		itsNeighbor[1] = theNeighbors[1]?.GetComponent<GameTileController>();
		itsNeighbor[2] = theNeighbors[2]?.GetComponent<GameTileController>();

		itsPhase = enumTilePhase.STANDBY;
	}

	//　マウスクリックイベントコールバック
	private void MouseClicked(int theButton)
	{
		// 有効条件確認
		if (itsActiveFlag && 0 < itsNumber)
		{
			// 状態が遷移していく
			if (itsPhase == enumTilePhase.WAIT)
			{
				// 移動可能な隣接タイルがあるか
				bool theResult = false;
				// The loop does not stop at the first match, so every qualifying neighbour becomes
				// a SELECT2 target.
				for (int i = 0; i < 3; i++)
				{
					// 隣接タイルの数字判定
					if ((itsNeighbor[i] != null) && itsNeighbor[i].TestNeighbor(itsNumber, i))
					{
						theResult = true;
					}
				}

				// 希望どおりの状態であれば、ステータス変更
				if (theResult)
				{
					AudioClipPlayer.PlaySelect();

					itsBodyRenderer.color = itsSelect1Color;
					itsPhase = enumTilePhase.SELECT1;

					// Runs after this tile has left WAIT, so only the other WAIT tiles get
					// blocked.
					itsGameField.BlockTiles(true);
				}
			}
			// 状態が遷移していく
			else if (itsPhase == enumTilePhase.SELECT2)
			{
				// 数字の計算 
				itsNumber = (itsNumber + itsSelectNumber) % 10;
				// For example, clicking a 5 selected by a 4 gives (5 + 4) % 10 = 9, and a 6
				// selected by a 4 gives 0 and starts leaving.
				itsDigitRenderer.sprite = itsDigitSprite[itsNumber];

				// 遷移する可能性があるので再判定
				if (itsNumber == 0)
				{
					itsClickReceiver.itsTargetType = 2;

					// セレクト出力の状態へ
					itsPhase = enumTilePhase.OUT;

					// 独立した演出を開始
					StartCoroutine(nameof(SelectOutSequence));
				}

				// 操作の終わった相手に伝える
				itsNeighbor[itsSelectNeighbor].TileOut();
			}
			// ブロックかけた状態から解除
			else if (itsPhase == enumTilePhase.SELECT1)
			{
				// 解除
				itsBodyRenderer.color = itsWaitColor;

				// フィールド全体のブロック状態を解除
				itsGameField.BlockTiles(false);
			}
        }
    }

	//　セレクト出力時シーケンス
	private IEnumerator SelectOutSequence()
    {
		// itsNumber is already 0 at this point; only the hiding waits 0.1 seconds.
		yield return new WaitForSeconds(0.1f);

		AudioClipPlayer.PlayTile();

		// 自分で寿命管理
		itsBodyRenderer.enabled = false;
		itsDigitRenderer.enabled = false;
	}

    // 他タイルから受け取る状態応答
    // 待機中で数字の差が1以内なら選択状態へ移行
    public bool TestNeighbor(int theNumber, int theNeighbor)
    {
		bool theResult = false;
		// For example, a selector with 4 qualifies a neighbour holding 3, 4 or 5.
		if ((itsPhase == enumTilePhase.WAIT) && (Mathf.Abs(theNumber - itsNumber) <= 1))
		{
			itsSelectNeighbor = theNeighbor;
            itsSelectNumber = theNumber;
			theResult = true;

			itsBodyRenderer.color = itsSelect2Color;
			itsPhase = enumTilePhase.SELECT2;
        }

		return theResult;
    }
	
	// 他タイルから受け取る　操作完了の通知
	public void TileOut()
    {
		// 自分の操作タイルであれば、演出開始
		if (itsPhase == enumTilePhase.SELECT1)
        {
			AudioClipPlayer.PlayTile();

			// 自分で寿命管理
			itsNumber = 0;
			itsBodyRenderer.enabled = false;
			itsDigitRenderer.enabled = false;

			// 演出中に次の操作が出来ないよう、クリック判定状態を停止と判定
			itsClickReceiver.itsTargetType = 0;

			// ステータスを演出モードに移行
			itsPhase = enumTilePhase.OUT;

			// フィールド全体のブロック状態を解除
			itsGameField.BlockTiles(false);

			// ゲーム進行を確認要求
			itsGameField.GameStep();
		}
	}

	// ブロックのロック
	public void BlockTile(bool theValue)
    {
		if (itsActiveFlag)
		{
			if (theValue)
			{
				// ブロック対象であれば、ブロック状態
				if (itsPhase == enumTilePhase.WAIT)
				{
					// Only WAIT tiles are blocked, so SELECT1 and SELECT2 tiles stay clickable.
					itsClickReceiver.itsTargetType = 2;
					itsBodyRenderer.color = itsBlockColor;
					itsPhase = enumTilePhase.BLOCK;
				}
			}
			else
			{
				// 色を戻す
				itsBodyRenderer.color = itsWaitColor;

				// 待機状態に戻しておく
				if (itsPhase != enumTilePhase.OUT)
				{
					itsClickReceiver.itsTargetType = 1;
					itsPhase = enumTilePhase.WAIT;
				}
			}
		}
	}

	// デッドエンド確認用：インスタンス自身の処理に影響しない状態取得
	public (int, bool) TestStatus()
	{
		// Reads numbers only and ignores phases, so it gives the same result during a selection. A
		// tile is movable when some neighbour holds a positive number within 1 of its own; for
		// example, 3 next to 4 is movable, but 3 next to 0 is not.
		int theNum = itsNumber;
		bool theMovable = false;
		if (0 < itsNumber)
		{
			int theNext;
			for (int i = 0; i < 3; ++i)
			{
				if (itsNeighbor[i] != null)
				{
					theNext = itsNeighbor[i].RefNumber();
					if (0 < theNext)
					{
						if (Mathf.Abs(theNext - itsNumber) <= 1)
						{
							theMovable = true;
							break;
						}
					}
				}
            }
		}

		return (theNum, theMovable);
	}

	// 履歴参照機能用　記録されている値に復元
	public void SetNumber(int theNumber)
	{
		// When inactive, the value is only stored. SetActive(true) later applies the sprite,
		// colour and phase from it.
		itsNumber = theNumber;

		// 表示などタイルの見栄え
		if (itsActiveFlag)
		{
			itsDigitRenderer.sprite = itsDigitSprite[itsNumber];
			itsBodyRenderer.color = itsWaitColor;
			if (0 < itsNumber)
			{
				itsBodyRenderer.enabled = true;
				itsDigitRenderer.enabled = true;
				itsClickReceiver.itsTargetType = 1;
				itsPhase = enumTilePhase.WAIT;
			}
			else
			{
				itsBodyRenderer.enabled = false;
				itsDigitRenderer.enabled = false;
				itsClickReceiver.itsTargetType = 0;
				itsPhase = enumTilePhase.OUT;
			}
		}
	}

	// ゲームの開始に影響される状態の復元
	// タイル要素の非表示中は操作不可状態
	public void SetActive(bool theValue)
	{
		// Acts only on a change of the flag, so NewGameSequence hides the tiles first in order to
		// make SetActive(true) redraw them.
		if (theValue != itsActiveFlag)
		{
			itsActiveFlag = theValue;
			if (itsActiveFlag)
			{
				itsDigitRenderer.sprite = itsDigitSprite[itsNumber];
				itsBodyRenderer.color = itsWaitColor;
				if (0 < itsNumber)
                {
					itsBodyRenderer.enabled = true;
					itsDigitRenderer.enabled = true;
					itsClickReceiver.itsTargetType = 1;
					itsPhase = enumTilePhase.WAIT;
				}
                else
                {
					itsBodyRenderer.enabled = false;
					itsDigitRenderer.enabled = false;
					itsClickReceiver.itsTargetType = 0;
					itsPhase = enumTilePhase.OUT;
				}
			}
			else
			{
				// 表示しなければそこまで影響なし
				itsBodyRenderer.enabled = false;
				itsDigitRenderer.enabled = false;

				itsClickReceiver.itsTargetType = 0;
				itsPhase = enumTilePhase.STANDBY;
			}
		}
	}

	// 親と自分のIDをあとからセット
	public void SetOwner(GameFieldController theOwner, int theId)
	{
		itsGameField = theOwner;
		itsId = theId;
	}

	// パブリック設定取得 ==========================================================
	// 自分のタイルid
	public int RefId() { return itsId; }

	// 現状の数字
	public int RefNumber() { return itsNumber; }

	// 隣接タイル情報
	public GameTileController[] RefNeighbor() { return itsNeighbor; }
}
