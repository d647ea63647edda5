/*
 * Switches the hardware cursor to the texture and hotspot at an index, choosing the Windows or the
 * other texture set on first use; a negative index restores the system cursor.
 */
using UnityEngine;

public class MouseCursorManager : MonoBehaviour
{
	public Texture2D[]	itsCursorM;
	public Texture2D[]	itsCursorW;
	public Vector2[]		itsHotspot;

	private Texture2D[]	itsCursor;
	private	int		itsCursorCount = 0;
	private readonly CursorMode	itsCursorMode = CursorMode.Auto;
	private	int		itsCurrentCursor = -1;
	private readonly Vector2	itsDefaultHotspot = new Vector2(0f, 0f);

	public void SetCursor(int theCursorIndex)
	{
		// The table is built lazily from itsCursorM's length, so itsCursorW and itsHotspot need at
		// least as many entries.
		if(itsCursorCount == 0)
		{
			itsCursorCount = itsCursorM.Length;
			itsCursor = new Texture2D[itsCursorCount];
			for(int i = 0;i < itsCursorCount;i++)
			{
				if(Application.platform == RuntimePlatform.WindowsPlayer)
				{
					itsCursor[i] = itsCursorW[i];
				}
				else
				{
					itsCursor[i] = itsCursorM[i];
				}
			}
		}
		if(theCursorIndex != itsCurrentCursor)
		{
			itsCurrentCursor = theCursorIndex;
			if(0 <= itsCurrentCursor)
			{
				Cursor.SetCursor(itsCursor[itsCurrentCursor],
												 itsHotspot[itsCurrentCursor],
												 itsCursorMode);
			}
			else
			{
				Cursor.SetCursor(null, itsDefaultHotspot, itsCursorMode);
			}
		}
	}
}
