/*
 * Runs the puzzle field. It links the TriangleMap tiles into an id-indexed array with a neighbour
 * table, deals a random layout, and keeps snapshots of all tile numbers that the history buttons
 * and the mouse wheel replay. Tiles report moves through BlockTiles and GameStep, and GameStep
 * records a snapshot and checks for a dead end. The layout is built backwards from the cleared
 * board: starting from two adjacent 5s, each step splits a numbered tile into itself and an empty
 * neighbour. The two values are equal or one apart and their sum matches the old value modulo 10,
 * which is exactly what a move merges back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// ゲームのコントローラクラス
public class GameFieldController : MonoBehaviour
{
	// インスペクタ参照 ===========================================

	// ゲーム開始ボタン
	[SerializeField] private UiButtonSwitcher itsStartButton;

	// 最初へビュー変更ボタン
	[SerializeField] private UiButtonSwitcher itsFirstButton;

	// 前へビュー変更ボタン
	[SerializeField] private UiButtonSwitcher itsPrevButton;

	// 次へビュー変更ボタン
	[SerializeField] private UiButtonSwitcher itsNextButton;

	// 最後へビュー変更ボタン
	[SerializeField] private UiButtonSwitcher itsLastButton;

	// デッドエンド表示
	[SerializeField] private DeadendAction itsDeadendDisplay;

	// ワーク変数 ===========================================

	// タイルコントローラ
	private GameTileController[]	itsTiles ;

	// 隣接タイル idを格納
	private int[][] itsNeighbors;

	// 隣接タイル 数
	private int[] itsNeighborCount;

	// タイル数
	private int itsTileCount;

	// Undo機能の状態スタック
	private UndoStack<int[]> itsUndoStack = new UndoStack<int[]>(30);

	// unity関数 ===========================================
	void Start()
	{
		// セットアッップシーケンス開始
		StartCoroutine(nameof(SetupSequence));
	}

	//　セットアップシーケンス：タイルコントローラとの紐付け
	private IEnumerator SetupSequence()
	{
		// マップから取得
		var theMap = GetComponent<TriangleMap>();
		var theTileTransform = theMap.GetTiles();

		// Waits one frame so the tiles' Start methods, which fill their neighbour arrays, have run
		// before RefNeighbor is read below.
		yield return null;

		itsTileCount = theTileTransform.Length;

		// タイルクラス配列生成
		itsTiles = new GameTileController[itsTileCount];

		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i] = theTileTransform[i].GetComponent<GameTileController>();
			// Ids equal array indices, so neighbour ids read below can index itsTiles and
			// itsNeighbors directly.
			itsTiles[i].SetOwner(this, i);
		}

		// エッジ情報取得
		itsNeighbors = new int[itsTileCount][];
		itsNeighborCount = new int[itsTileCount];
		for (int i = 0; i < itsTileCount; ++i)
		{
			// Slot j mirrors the tile's own neighbour slot j. A missing neighbour is stored as -1
			// and is not counted, so itsNeighborCount holds 0 to 3.
			itsNeighbors[i] = new int[3];
			var theAray = itsTiles[i].RefNeighbor();
			itsNeighborCount[i] = 0;
			for (int j = 0; j < 3; j++)
			{
				if (theAray[j] != null)
				{
					itsNeighbors[i][j] = theAray[j].RefId();
					itsNeighborCount[i]++;
				}
				else
				{
					itsNeighbors[i][j] = -1;
				}
			}
		}

		// マウスホイールの受信用デリゲート登録
		GetComponent<MouseWheelInput>().SetDelegate(this.MouseWheelInput);
	}

	// ゲーム制御を開く
	public void OpenGame()
	{
		// ゲーム開始ボタンを有効に
		itsStartButton.SetInteractable(true);

		// 新しいゲームを始める
		NewGame();
	}

	// ゲーム制御を閉じる
	public void CloseGame()
	{
		// デッドエンド表示を隠す
		itsDeadendDisplay.ShowDeadend(false);

		// ボタン類をクローズ状態に
		itsStartButton.SetInteractable(false);
		itsFirstButton.SetInteractable(false);
		itsPrevButton.SetInteractable(false);
		itsNextButton.SetInteractable(false);
		itsLastButton.SetInteractable(false);

		// ゲームフィールドを非表示に
		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].SetActive(false);
		}
	}

	// ゲームスタートコマンド
	public void CommandStart()
	{
		NewGame();
	}

	// ゲーム開始処理（コルーチン起動）
	private void NewGame()
	{
		// デッドエンド表示を隠す
		itsDeadendDisplay.ShowDeadend(false);

		// ボタン類をクローズ状態に
		itsStartButton.SetInteractable(false);
		itsFirstButton.SetInteractable(false);
		itsPrevButton.SetInteractable(false);
		itsNextButton.SetInteractable(false);
		itsLastButton.SetInteractable(false);

		// ゲーム開始シーケンス
		StartCoroutine(nameof(NewGameSequence));
	}

	//　ゲーム開始処理：ブロック初期配置
	private IEnumerator NewGameSequence()
	{
		// すべての要素の表示を停止
		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].SetActive(false);
		}

		// 何フレームか待たないとマウスイベントに反映されない
		yield return new WaitForSeconds(0.2f);

		var theNumber = new int[itsTileCount];
		var theAvailable = new bool[itsTileCount];
		for (int i = 0; i < itsTileCount; ++i)
		{
			theNumber[i] = 0;
			theAvailable[i] = false;
		}

		// 開始タイルを配置
		int theTop = UnityEngine.Random.Range(0, itsTileCount);
		// Picks the k-th existing neighbour by skipping -1 slots. For example, with slots {-1, 4,
		// 7} the count is 2, and theNextIndex 1 skips slot 0, counts slot 1 as 0 and selects slot
		// 2, tile 7.
		int theNextIndex = UnityEngine.Random.Range(0, itsNeighborCount[theTop]);     // 上面タイルの更に周辺を指定
		int theIndex = 0;
		int theSelect = -1;
		for (int i = 0; i < 3; i++)
		{
			if (0 <= itsNeighbors[theTop][i])
			{
				if (theIndex == theNextIndex)
				{
					theSelect = i;
					break;
				}
				theIndex++;
			}
		}
		// Both seeds are 5, so the last merge of a full solve gives (5 + 5) % 10 = 0 and clears
		// both tiles.
		theNumber[theTop] = 5;
		theNumber[itsNeighbors[theTop][theSelect]] = 5;

		// Marks the empty neighbours of both seeds as the frontier from which new tiles are grown.
		for (int i = 0; i < 3; ++i)
		{
			theIndex = itsNeighbors[theTop][i];
			if (0 <= theIndex)
			{
				if (theNumber[theIndex]==0)
				{
					theAvailable[theIndex] = true;
				}
			}
			theIndex = itsNeighbors[itsNeighbors[theTop][theSelect]][i];
			if (0 <= theIndex)
			{
				if (theNumber[theIndex] == 0)
				{
					theAvailable[theIndex] = true;
				}
			}
		}

		int[] theSelectTable = new int[itsTileCount];
		int theSelectTop, theSelectEdge, theSelectPos;
		int[] theSelectNeighbor = new int[3];

		// 残りのブロック生成
		for (int j = itsTileCount - 2; 1 <= j; --j)
		{
			// Each pass of the outer loop adds one tile, itsTileCount - 2 passes after the two
			// seeds, and starts by listing the current frontier tiles.
			theSelectTop = 0;
			for (theIndex = 0; theIndex < itsTileCount; theIndex++)
			{
				if (theAvailable[theIndex])
				{
					theSelectTable[theSelectTop] = theIndex;
					theSelectTop++;
				}
			}
			theNextIndex = UnityEngine.Random.Range(0, theSelectTop);
			theSelectEdge = theSelectTable[theNextIndex];

			theSelectPos = 0;
			// Compacts the filled neighbours of the picked empty tile to the front of
			// theSelectNeighbor. A slot is overwritten by the next candidate unless it held a
			// filled tile.
			for (theIndex = 0; theIndex < 3; ++theIndex)
			{
				theSelectNeighbor[theSelectPos] = itsNeighbors[theSelectEdge][theIndex];
				if (0 <= theSelectNeighbor[theSelectPos])
				{
					if (0 < theNumber[theSelectNeighbor[theSelectPos]])
					{
						++theSelectPos;
					}
				}
			}
			// theSelectPos changes here from a count to the id of the filled neighbour that will
			// be split.
			theSelectPos = theSelectNeighbor[UnityEngine.Random.Range(0, theSelectPos)];

			int theNumberTemp = theNumber[theSelectPos];
			if (theNumberTemp % 2 == 0)
			{
				// An even value v splits into two equal halves of v or v + 10. For example, 6
				// gives 3 and 3 (sum 6) or 8 and 8 (sum 16, 6 mod 10).
				theNumber[theSelectEdge] = ((theNumberTemp) + (UnityEngine.Random.value < 0.5 ? 10 : 0)) / 2;
				theNumber[theSelectPos] = theNumber[theSelectEdge];
			}
			else
			{
				if (theNumberTemp == 1)
				{
					// For 1, the general formula's low branch would give 0 and 1, leaving a zero
					// tile. Forcing 5 yields 5 and 6, sum 11.
					theNumber[theSelectEdge] = 5;
				}
				else if (theNumberTemp == 9)
				{
					// For 9, the high branch would give 9 and 10, beyond a single digit. Forcing 4
					// yields 4 and 5, sum 9.
					theNumber[theSelectEdge] = 4;
				}
				else
				{
					// Other odd values take the high or low half and one side is then raised by 1.
					// For example, 7 gives 8 and 9 (sum 17) or 3 and 4 (sum 7), both 7 mod 10 and
					// one apart.
					theNumber[theSelectEdge] = ((theNumberTemp) + (UnityEngine.Random.value < 0.5 ? 9 : -1)) / 2;
				}
				theNumber[theSelectPos] = theNumber[theSelectEdge];
				// Either tile may receive the larger value, so the tile that disappears in the
				// matching move can be either one.
				if (UnityEngine.Random.value < 0.5)
				{
					theNumber[theSelectEdge]++;
				}
				else
				{
					theNumber[theSelectPos]++;
				}
			}
			// The new tile leaves the frontier. Empty neighbours of both the new and the split
			// tile join it.
			theAvailable[theSelectEdge] = false;
			for (int i = 0; i < 3; ++i)
			{
				theIndex = itsNeighbors[theSelectEdge][i];
				if (0 <= theIndex)
				{
					if (theNumber[theIndex] == 0)
					{
						theAvailable[theIndex] = true;
					}
				}
				theIndex = itsNeighbors[theSelectPos][i];
				if (0 <= theIndex)
				{
					if (theNumber[theIndex] == 0)
					{
						theAvailable[theIndex] = true;
					}
				}
			}
		}

		// The tiles are inactive here, so SetNumber only stores the values. SetActive(true) below
		// then shows them.
		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].SetNumber(theNumber[i]);
		}

		// undoスタック用に最初の状態を記録
		itsUndoStack.ResetStack();
		// The dealt layout becomes the first history entry, which First and Prev return to.
		itsUndoStack.AddNextData(theNumber);

		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].SetActive(true);
		}

		// ゲーム開始ボタンを有効に
		itsStartButton.SetInteractable(true);
	}

	// ゲーム進行：タイルからの指令
	// ブロックのロック（入力制御用）
	public void BlockTiles(bool theValue)
	{
		// Forwards to every tile. On true, tiles in WAIT become BLOCK; on false, every tile not in
		// OUT goes back to WAIT.
		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].BlockTile(theValue);
		}
	}

	// ゲーム進行：タイルからの指令
	public void GameStep()
	{
		// Called by a tile after its move has finished. It builds a fresh snapshot array, so
		// earlier history entries are not shared with it.
		var theNumber = new int[itsTileCount];
		bool isPlay = false, isMovable = false;

		// すべてのタイル状態を確認
		{
			(int,bool) theResult;
			for (int i = 0; i < itsTileCount; ++i)
			{
				theResult = itsTiles[i].TestStatus();
				theNumber[i] = theResult.Item1;
				if (0 < theResult.Item1) { isPlay = true; }
				if (theResult.Item2) { isMovable = true; }
			}
		}

		// 操作中のタイルが存在しかつ動かせるタイルが存在しないか判定
		if (isPlay && !isMovable)
		{
			// A dead end means some tile still holds a number but none has a neighbour within 1 of
			// it.
			itsDeadendDisplay.ShowDeadend(true);
		}
		// The snapshot is taken after the merged tile's new value and the cleared tile's 0 are
		// both set.
		itsUndoStack.AddNextData(theNumber);

		// ボタンを有効に（すでに有効かも知れないけど）
		itsFirstButton.SetInteractable(true);
		itsPrevButton.SetInteractable(true);
		// The new snapshot is treated as the newest entry, so forward navigation is switched off.
		itsNextButton.SetInteractable(false);
		itsLastButton.SetInteractable(false);
	}

	// 最初へ
	public void CommandFirst()
	{
		// Item1 of GetTopEnd is used as the at-first-entry flag and Item2 as the at-last-entry
		// flag, matching RecoverField's button logic. RecoverField runs even when no move
		// happened, so the end sound still plays.
		if (!itsUndoStack.GetTopEnd().Item1)
		{
			itsUndoStack.MoveToTop();
		}
		RecoverField();
	}

	// 前へ
	public void CommandPrev()
	{
		if (!itsUndoStack.GetTopEnd().Item1)
		{
			itsUndoStack.MoveToPrev();
		}
		RecoverField();
	}

	// 次へ
	public void CommandNext()
	{
		if (!itsUndoStack.GetTopEnd().Item2)
		{
			itsUndoStack.MoveToNext();
		}
		RecoverField();
	}

	// 最後へ
	public void CommandLast()
	{
		if (!itsUndoStack.GetTopEnd().Item2)
		{
			itsUndoStack.MoveToEnd();
		}
		RecoverField();
	}

	// ゲーム状態復帰
	private void RecoverField()
	{
		// Restores the current history entry onto the tiles and sets the buttons, dead-end label
		// and sound from its position.
		var theNumber = itsUndoStack.GetCurrentData();
		var theFlags = itsUndoStack.GetTopEnd();

		// タイルに状態を復帰
		for (int i = 0; i < itsTileCount; ++i)
		{
			itsTiles[i].SetNumber(theNumber[i]);
		}

		// 特殊な場合を除き、履歴移動のためのボタンは有効にする
		if (theFlags.Item1)
		{
			// At the first entry, First and Prev have nowhere to go.
			itsFirstButton.SetInteractable(false);
			itsPrevButton.SetInteractable(false);
		}
		else
		{
			itsFirstButton.SetInteractable(true);
			itsPrevButton.SetInteractable(true);
		}

		// 履歴の末尾かどうかで判定
		if (theFlags.Item2)
		{
			itsNextButton.SetInteractable(false);
			itsLastButton.SetInteractable(false);

			// 復帰した状態がデッドエンドなら、表示させる
			{
				(int, bool) theResult;
				bool isPlay = false, isMovable = false;
				// The dead-end check is repeated only at the newest entry. Entries in the middle
				// hide the label instead.
				for (int i = 0; i < itsTileCount; ++i)
				{
					theResult = itsTiles[i].TestStatus();
					if (0 < theResult.Item1) 
					{ 
						isPlay = true; 
					}
					if (theResult.Item2) 
					{ 
						isMovable = true; 
					}
				}
				if (isPlay && !isMovable)
				{
					itsDeadendDisplay.ShowDeadend(true);
				}
			}
		}
		else
		{
			// 途中の履歴ではデッドエンド表示は無効にする
			itsDeadendDisplay.ShowDeadend(false);

			itsNextButton.SetInteractable(true);
			itsLastButton.SetInteractable(true);
		}

		// SEの演出
		if (theFlags.Item1 || theFlags.Item2)
		{
			// Undo2 sounds when the first or last entry is reached, and Undo1 sounds for a step in
			// between.
			AudioClipPlayer.PlayUndo2();
        }
        else
        {
            AudioClipPlayer.PlayUndo1();
        }
	}

	// マウスホイール入力対応
	private void MouseWheelInput(float theWheelDelta)
	{
		// A positive delta moves forward. Zero or negative deltas move back.
		if (0.0f < theWheelDelta)
		{
			CommandNext();
		}
		else
		{
			CommandPrev();
		}
	}
}
