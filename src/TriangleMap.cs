/*
 * Builds a board of triangular tiles from a prefab at startup on a rectangular index grid whose
 * odd rows are flagged inverted. It then links each tile to its three neighbors. Cells outside a
 * slanted band set by the two limits stay empty. GetTiles exposes the created tiles' transforms.
 */
using UnityEngine;

public class TriangleMap : MonoBehaviour
{
	[SerializeField]
	private	GameObject	itsTilePrefab = null;
	[SerializeField]
	private	int				itsMapSizeX;
	[SerializeField]
	private	int				itsMapSizeY;
	[SerializeField]
	private	int				itsMapLimitX;
	[SerializeField]
	private	int				itsMapLimitY;
	[SerializeField]
	private	float			itsTileWidth;
	[SerializeField]
	private	float			itsTileHeight;

	private TriangleTile[]	itsMapTable;
	private	int							itsTableSize;
	private TriangleTile[]	itsTiles;
	private	int							itsTileCount;

	void Awake()
	{
		// Returns null both outside the grid and for empty cells, so edge tiles get null
		// neighbors.
		TriangleTile	PointToTile(int thePointX, int thePointY)
		{
			TriangleTile	theTile = null;
			if((0 <= thePointX) && (thePointX < itsMapSizeX)
			&& (0 <= thePointY) && (thePointY < itsMapSizeY))
			{
				theTile = itsMapTable[thePointY * itsMapSizeX + thePointX];
			}
			return theTile;
		}

		Transform		theHome = this.transform;
		string	thePrefabName = itsTilePrefab.name;
		GameObject	theTile;

		Vector3		thePosition = Vector3.zero;

		// タイルマップを生成
		itsTableSize = itsMapSizeX * itsMapSizeY;
		itsMapTable = new TriangleTile[itsTableSize];
		itsTiles = new TriangleTile[itsTableSize];
		itsTileCount = 0;
		for(int theY = 0;theY < itsMapSizeY;theY++)
		{
			for(int theX = 0;theX < itsMapSizeX;theX++)
			{
				int		theIndex = theY * itsMapSizeX + theX;
				// A cell is kept when Y − 2X < itsMapLimitY and Y − 2(X − itsMapLimitX) > 0; with
				// both limits 2, cell (0, 0) passes and (0, 2) fails the first test.
				if(theY - theX * 2 < itsMapLimitY)
				{
					// Integer division gives rows 0 and 1 one height and rows 2 and 3 the next, so
					// each even and odd pair shares a strip.
					thePosition.y = itsTileHeight * (theY / 2);
					if(0 < theY - (theX - itsMapLimitX) * 2)
					{
						theTile = Object.Instantiate(itsTilePrefab, theHome);
						theTile.name = thePrefabName + "_" + theX.ToString() + "_" + theY.ToString();
						// (Y+1)/2 is integer division: rows 0 to 3 shift left by 0, 0.5, 0.5 and 1
						// tile widths.
						thePosition.x = itsTileWidth * (theX - (theY + 1) / 2 * 0.5f);
						theTile.transform.localPosition = thePosition;

						itsMapTable[theIndex] = theTile.GetComponent<TriangleTile>();
						itsMapTable[theIndex].Setup(this, (theY % 2) == 1);
						itsTiles[itsTileCount] = itsMapTable[theIndex];
						itsTileCount++;
					}
					else
					{
						itsMapTable[theIndex] = null;
					}
				}
				else
				{
					itsMapTable[theIndex] = null;
				}
			}
		}

		// 各タイルに近傍情報を付加
		for(int theY = 0;theY < itsMapSizeY;theY++)
		{
			for(int theX = 0;theX < itsMapSizeX;theX++)
			{
				int		theIndex = theY * itsMapSizeX + theX;
				if(itsMapTable[theIndex] != null)
				{
					TriangleTile[]	theNeighbor = new TriangleTile[3];
					// The even and odd rules mirror each other, so links are mutual: even (X, Y)
					// lists (X+1, Y+1), whose odd rule lists (X, Y) back.
					if((theY % 2) == 0)
					{
						theNeighbor[0] = PointToTile(theX, theY - 1);
						theNeighbor[1] = PointToTile(theX, theY + 1);
						theNeighbor[2] = PointToTile(theX + 1, theY + 1);
					}
					else
					{
						theNeighbor[0] = PointToTile(theX, theY + 1);
						theNeighbor[1] = PointToTile(theX, theY - 1);
						theNeighbor[2] = PointToTile(theX - 1, theY - 1);
					}
					itsMapTable[theIndex].SetNeighbor(theNeighbor);
				}
			}
		}
	}
	public Transform[]	GetTiles()
	{
		Transform[]	theTile = new Transform[itsTileCount];
		for(int i = 0;i < itsTileCount;i++)
		{
			theTile[i] = itsTiles[i].transform;
		}
		return theTile;
	}
}
