/*
 * Keeps each camera's viewport inside a centered box with the standard aspect, sized by the ratio
 * ScreenManager publishes. Instances register in a static array so ChangeAllAspect can resize them
 * all. Each camera also applies the current ratio in Start and again when ChangeRect replaces its
 * base rect.
 */
using UnityEngine;

public class ScreenManagerCamera : MonoBehaviour 
{
	private	Camera				itsCamera;
	private Rect					itsCameraRect;
	private Rect					itsBaseRect;
	private float					itsAspectScale;

	private static	ScreenManagerCamera[]	itsInstances = new ScreenManagerCamera[10];
	private static int						itsInstanceCount = 0;

	void Awake()
	{
		// At most 10 cameras can be registered at once; each is removed in OnDestroy.
		itsInstances[itsInstanceCount] = this;
		itsInstanceCount++;

		itsCamera = GetComponent<Camera>();
		itsCameraRect = itsCamera.rect;

		// The rect set on the camera at load becomes the base rect, later placed inside the
		// standard-aspect box.
		itsBaseRect = itsCameraRect;
	}
	void OnDestroy()
	{
		// The last registered camera takes this one's place.
		int theIndex = System.Array.IndexOf(itsInstances, this, 0, itsInstanceCount);
		if(0 <= theIndex)
		{
			itsInstanceCount--;
			itsInstances[theIndex] = itsInstances[itsInstanceCount];
			itsInstances[itsInstanceCount] = null;
		}
	}
	void Start()
	{
		itsAspectScale = ScreenManager.GetAspectScale();
		ChangeAspect(itsAspectScale);
	}

	public void ChangeRect(Rect theValue)
	{
		itsBaseRect = theValue;
		ChangeAspect(itsAspectScale);
	}
	public static void ChangeAllAspect(float theScale)
	{
		if(0 < itsInstanceCount)
		{
			for(int i = 0;i < itsInstanceCount;i++)
			{
				itsInstances[i].ChangeAspect(theScale);
			}
		}
	}

	private void ChangeAspect(float theScale)
	{
		itsAspectScale = theScale;
		if(itsAspectScale == 1.0f)
		{
			// 基本サイズと同じ
			itsCameraRect = itsBaseRect;
		}
		else
		{
			if(1.0f < itsAspectScale)
			{
				// 横長に拡張され、上下は基本サイズを保つ
				itsCameraRect.y = 0.0f;
				itsCameraRect.height = 1.0f;
				itsCameraRect.width = 1.0f / itsAspectScale;
				// Example: scale 1.5 gives width 1 / 1.5 ≈ 0.667 and x ≈ 0.167, leaving bars on
				// the left and right.
				itsCameraRect.x = (1.0f - itsCameraRect.width) / 2.0f;
			}
			else
			{
				// 縦長に変化し、左右は基本サイズを保つ
				itsCameraRect.x = 0.0f;
				itsCameraRect.width = 1.0f;
				itsCameraRect.height = itsAspectScale;
				// Example: scale 0.5 gives height 0.5 and y 0.25.
				itsCameraRect.y = (1.0f - itsCameraRect.height) / 2.0f;
			}
			// A partial base rect is mapped into the box: with scale 1.5 and base x 0.5, width
			// 0.5, x becomes 0.167 + 0.5 × 0.667 = 0.5 and width 0.333.
			if(itsBaseRect != new Rect(0.0f, 0.0f, 1.0f, 1.0f))
			{
				itsCameraRect.x = itsCameraRect.x + itsBaseRect.x * itsCameraRect.width;
				itsCameraRect.y = itsCameraRect.y + itsBaseRect.y * itsCameraRect.height;
				itsCameraRect.width = itsCameraRect.width * itsBaseRect.width;
				itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;
			}
		}
		itsCamera.rect = itsCameraRect;
	}
}
