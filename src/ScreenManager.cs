/*
 * Compares the window size with a serialized standard size and publishes, through static members,
 * the ratio of the current aspect to the standard one. A polling coroutine pushes each new ratio
 * to every ScreenManagerCamera. Once the size has held still for half a second, it increments a
 * check counter and fires an optional update delegate. Static helpers resize the window or snap it
 * to whole multiples of the smallest window with the standard ratio.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenManager : MonoBehaviour
{
	//------------------------------------------------
	// 現状の画面を、基本サイズ(Standard Size)に合わせた
	// アスペクト比の変更情報ファイルへのスクリプトとして扱う
	//------------------------------------------------
	//------------------------------------------------
	// 1. AspectRatioにより全体へ申し送る「Aspect Scale(アスペクト比の変化率)」の決め方
	//------------------------------------------------
	// (1) アスペクト比の把握
	//       現在の画面 横[CurrentWidth] / 高[CurrentHeight] の比率を
	//       [CurrentAspect] とする
	//       基本サイズの横[BaseWidth] / 高[BaseHeight] の比率を [BaseAspect] とする
	//
	// (2) 変化率 [AspectScale] = [CurrentAspect] / [BaseAspect] とする
	//       ※ (2A) 基本サイズと変わらない場合 [AspectScale]=1
	//       ※ (2B) 横長にウィンドウを広げると 1 より大きくなる
	//       ※ (2C) 縦長にウィンドウを広げると 0.xx（1未満）になる
	//
	// (3) 変化率が1を越えれば横長、1に満たない値なら縦長として、
	//       [AspectScale] を全体へ送付
	//------------------------------------------------

	//------------------------------------------------
	// 2. ウィンドウのユニット
	//------------------------------------------------
	// (1) 基本比率BaseWidth:BaseHeightを、最大公約数[BaseUnit]で除す
	//       [BaseUnit] = 最大公約数([BaseHeight], [BaseWidth])
	//       [UnitWidth] = [BaseWidth] / [BaseUnit]
	//       [UnitHeight] = [BaseHeight] / [BaseUnit]
	// (2) [UnitWidth], [UnitHeight] = 同じ比率を持つ最小ウィンドウサイズの単位
	//------------------------------------------------


	[SerializeField]
	private	Vector2Int			itsStandardSize;

	private static	float 	itsAspectScale;
	private static	int 		itsBaseWidth;
	private static	int 		itsBaseHeight;
	private static	int 		itsUnitWidth;
	private static	int 		itsUnitHeight;

	private static	int			itsCurrentWidth;
	private static	int			itsCurrentHeight;

	private Camera					itsCamera;
	private float						itsCurrentAspect;
	private float						itsBaseAspect;
	private static	int			itsCheckCount = 0;

	private static	Action	itsUpdateSignal;

	void Awake()
	{
		itsCamera = GetComponent<Camera>();

		itsBaseWidth = itsStandardSize.x;
		itsBaseHeight = itsStandardSize.y;
		// The factor 90 appears in both aspects and cancels in their ratio.
		itsBaseAspect = 90.0f * itsBaseWidth / itsBaseHeight;

		// ユニット計算
		int	theGCM = GCM(itsBaseHeight, itsBaseWidth);
		// Example: 1280×720 gives a divisor of 80 and a unit of 16×9.
		itsUnitWidth = itsBaseWidth / theGCM;
		itsUnitHeight = itsBaseHeight / theGCM;

		// Screenよりも先に現在値の初期化
		itsCurrentWidth = itsStandardSize.x;
		itsCurrentHeight = itsStandardSize.y;
		SetupAspect();
	}

	IEnumerator Start ()
	{
		float	theCheckInterval = 0.1f;
		float	theCheckTime = float.PositiveInfinity;

		// A lower depth makes this camera render before, and so beneath, the main camera.
		if(Camera.main.depth <= itsCamera.depth)
		{
			itsCamera.depth = Camera.main.depth - 1.0f;
			if(Application.isEditor)
			{
				print("ScreenManager: Depth adjusted.");
			}
		}
		if((Screen.width < itsBaseWidth / 2)
		|| (Screen.height < itsBaseHeight / 2))
		{
			ResetWindow();
		}

		while(true)
		{
			// Infinity in theCheckTime means no settle event is pending. Each change sets the
			// deadline 0.5 s ahead and polls every 0.05 s, so the counter and the delegate fire
			// once, after resizing stops.
			if((itsCurrentWidth != Screen.width)
			|| (itsCurrentHeight != Screen.height))
			{
				itsCurrentWidth = Screen.width;
				itsCurrentHeight = Screen.height;
				SetupAspect();
				ScreenManagerCamera.ChangeAllAspect(itsAspectScale);
				theCheckInterval = 0.05f;
				theCheckTime = Time.time + 0.5f;
			}
			else if(theCheckTime < Time.time)
			{
				itsCheckCount++;
				theCheckInterval = 0.1f;
				theCheckTime = float.PositiveInfinity;
				if(itsUpdateSignal != null)
				{
					itsUpdateSignal();
				}
			}
				
			yield return new WaitForSeconds(theCheckInterval);
		}
	}
	private void SetupAspect()
	{
		itsCurrentAspect = 90.0f * itsCurrentWidth / itsCurrentHeight;
		// Example: standard 1280×720 and window 1920×720 give 1.5; only an exact 1 disables this
		// camera.
		itsAspectScale = itsCurrentAspect / itsBaseAspect;
		if(itsAspectScale == 1.0f)
		{
			if(itsCamera)
			{
				itsCamera.enabled = false;
			}
		}
		else
		{
			if(itsCamera)
			{
				itsCamera.enabled = true;
			}
		}
	}
	public static int RefCheckCount()
	{
		return itsCheckCount;
	}
	public static float GetAspectScale()
	{
		return itsAspectScale;
	}
	public static Vector2Int GetCurrentSize()
	{
		return new Vector2Int(itsCurrentWidth, itsCurrentHeight);
	}
	public static bool RefFullScreen()
	{
		return Screen.fullScreen;
	}
	/// <summary>
	/// -1 uses the desktop resolution and 0 the standard size. Any other value picks the largest
	/// unit multiple that fits the desktop, rounded down to a multiple of theFitScale.
	/// </summary>
	public static void FullScreenWindow(int theFitScale = 0)
	{
		if(theFitScale == -1)
		{
			Screen.SetResolution(Screen.currentResolution.width,
													 Screen.currentResolution.height,
													 true);
		}
		else if(theFitScale == 0)
		{
			Screen.SetResolution(itsBaseWidth,
													 itsBaseHeight,
													 true);
		}
		else
		{
			int cw = Screen.currentResolution.width;
			int ch = Screen.currentResolution.height;
			int nScale;
			// Example: unit 16×9 on a 1920×1200 desktop: 1.6 / 1.78 is below 1, so width limits;
			// 1920 / 16 = 120, and theFitScale 7 rounds it to 119, giving 1904×1071.
			if(1.0f < (1.0f * cw / ch) / (1.0f * itsBaseWidth / itsBaseHeight))
			{
				nScale = ch / itsUnitHeight / theFitScale * theFitScale;
			}
			else
			{
				nScale = cw / itsUnitWidth / theFitScale * theFitScale;
			}
			Screen.SetResolution(itsUnitWidth * nScale,
													 itsUnitHeight * nScale,
													 true);
		}
	}
	public static void ResizeWindow(Vector2Int theValue)
	{
		Screen.SetResolution(theValue.x, theValue.y, false);
	}
	public static void ResetWindow()
	{
		Screen.SetResolution(itsBaseWidth, itsBaseHeight, false);
	}
	public static void FitWindow(int theFitScale = 1)
	{
		// Skipped when the ratio is already 1 and no multiple above 1 is requested; the fullscreen
		// state is kept.
		if((itsAspectScale != 1.0f) || (1 < theFitScale))
		{
			int nScale;
			if(1.0f < itsAspectScale)
			{
				// Example: 1500×720 with a 16×9 unit is wider than standard, so height limits: 720
				// / 9 = 80 gives 1280×720.
				nScale = itsCurrentHeight / itsUnitHeight;
			}
			else
			{
				nScale = itsCurrentWidth / itsUnitWidth;
			}
			nScale = nScale / theFitScale * theFitScale;
			Screen.SetResolution(itsUnitWidth * nScale,
													 itsUnitHeight * nScale,
													 Screen.fullScreen);
		}
	}
	public static bool GetFitState(int theFitScale)
	{
		// Fitted means exactly ratio 1 and, for theFitScale above 1, both dimensions divisible by
		// it.
		bool	isFit = true;
		if(itsAspectScale != 1.0f)
		{
			isFit = false;
		}
		else if(1 < theFitScale)
		{
			if((0 < itsCurrentWidth % theFitScale) || (0 < itsCurrentHeight % theFitScale))
			{
				isFit = false;
			}
		}
		return isFit;
	}
	/// <summary>
	/// Recurses on the remainder of the larger value by the smaller until it is 0, e.g. (720, 1280)
	/// → (560, 720) → (160, 560) → (80, 160) → 80.
	/// </summary>
	private static int GCM(int theValue1, int theValue2)
	{
		int		nResult = 0;

		// theValue2 を大きくする
		if(theValue2 < theValue1)
		{
			int	nSwap = theValue1;
			theValue1 = theValue2;
			theValue2 = nSwap;
		}

		int	nAmari = theValue2 % theValue1;
		if(0 < nAmari)
		{
			nResult = GCM(nAmari, theValue1);
		}
		else
		{
			nResult = theValue1;
		}
		return nResult;
	}
	public static void SetUpdateDelegate(Action theUpdateSignal)
	{
		itsUpdateSignal = theUpdateSignal;
	}
}
