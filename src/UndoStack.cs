using System.Collections.Generic;

/// <summary>
/// Bounded history for the undo function: index 0 is the oldest entry (top), the last is the newest
/// (end), and one entry is current.
/// </summary>
public class UndoStack<T>
{
	private readonly int itsSize;
	private readonly List<T> itsData = new List<T>();
	private int itsCurrent = -1;

	public UndoStack(int theSize)
	{
		itsSize = theSize;
	}

	// 履歴を空にする
	public void ResetStack()
	{
		itsData.Clear();
		itsCurrent = -1;
	}

	// 現在位置の次に追加
	public void AddNextData(T theData)
	{
		// The entries after the current one are dropped, so the new entry becomes the newest.
		itsData.RemoveRange(itsCurrent + 1, itsData.Count - itsCurrent - 1);
		itsData.Add(theData);
		// Past the size the oldest entry goes.
		if (itsSize < itsData.Count)
		{
			itsData.RemoveAt(0);
		}
		itsCurrent = itsData.Count - 1;
	}

	// Item1: the current entry is the oldest, Item2: it is the newest.
	public (bool, bool) GetTopEnd()
	{
		return (itsCurrent <= 0, itsCurrent == itsData.Count - 1);
	}

	public void MoveToTop()
	{
		itsCurrent = 0;
	}

	public void MoveToPrev()
	{
		if (0 < itsCurrent)
		{
			itsCurrent--;
		}
	}

	public void MoveToNext()
	{
		if (itsCurrent < itsData.Count - 1)
		{
			itsCurrent++;
		}
	}

	public void MoveToEnd()
	{
		itsCurrent = itsData.Count - 1;
	}

	public T GetCurrentData()
	{
		return itsData[itsCurrent];
	}
}
