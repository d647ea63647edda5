/*
 * Holds one triangle's owning map, its inverted flag and the three neighbors that TriangleMap
 * assigns after all tiles exist.
 */
using UnityEngine;

public class TriangleTile : MonoBehaviour
{
	private TriangleMap		itsOwner = null;
	private TriangleTile[]	itsNeighbor = null;
	private	bool						itsInvertFlag = false;

	public void Setup(TriangleMap theOwner, bool theInvertFlag)
	{
		itsOwner = theOwner;
		itsInvertFlag = theInvertFlag;
	}
	public void SetNeighbor(TriangleTile[] theNeighbor)
	{
		itsNeighbor = theNeighbor;
	}
	/// <summary>
	/// Requires SetNeighbor first; missing neighbors come back as null entries.
	/// </summary>
	public Transform[]	GetNeighbor()
	{
		Transform[]		theTransform = new Transform[]
		{
			(itsNeighbor[0] ? itsNeighbor[0].transform : null),
			(itsNeighbor[1] ? itsNeighbor[1].transform : null),
			(itsNeighbor[2] ? itsNeighbor[2].transform : null)};
		return theTransform;
	}
	public bool	RefInvert()
	{
		return itsInvertFlag;
	}
}
