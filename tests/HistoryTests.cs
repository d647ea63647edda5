using Xunit;

public class HistoryTests
{
	// As GameFieldController uses it: bounded at its size, a step made after moving back drops the later entries.
	[Fact]
	public void UndoStackKeepsItsSizeAndDropsLaterEntries()
	{
		var theStack = new UndoStack<int>(3);
		theStack.ResetStack();
		Assert.Equal((true, true), theStack.GetTopEnd());
		for (int i = 1; i <= 4; i++)
		{
			theStack.AddNextData(i);
		}
		theStack.MoveToTop();
		Assert.Equal(2, theStack.GetCurrentData());
		Assert.Equal((true, false), theStack.GetTopEnd());
		theStack.MoveToNext();
		Assert.Equal((false, false), theStack.GetTopEnd());
		theStack.AddNextData(9);
		Assert.Equal((false, true), theStack.GetTopEnd());
		theStack.MoveToPrev();
		Assert.Equal(3, theStack.GetCurrentData());
		theStack.MoveToEnd();
		Assert.Equal(9, theStack.GetCurrentData());
	}
}
