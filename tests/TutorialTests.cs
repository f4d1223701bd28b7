/*
 * Follows the tutorials of the first three starts. These are the timed hint texts and the marked
 * drag of the first, the next-line tip of the second, and the tap taught by Hand3 in the third.
 * Boards are compared as string arrays from Play.Board, one string per row.
 */
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TutorialTextsThenOnlyTheMarkedBrickMovesTwoCellsLeftThenThePopAndContinue()
    {
        Play.Launch(5, level: l => l.colorRatio = "1");
        Play.Do("click StartPage Tutorial", "wait 1");
        // The text changes every 1.5 seconds, and TutorialStart appears only with the third text.
        Assert.Equal("Drag sideways", Play.Label("TutorialText"));
        Play.Do("wait 1.5");
        Assert.Equal("Release", Play.Label("TutorialText"));
        Assert.Null(Play.Find("TutorialStart"));
        Play.Do("wait 1.5");
        Assert.Equal("Fill a whole row\nColours need not match", Play.Label("TutorialText"));
        Assert.NotNull(Play.Find("TutorialStart"));

        Play.Do("click PlayManager TutorialStartStageOne", "wait 2");
        Assert.Null(Play.Find("TutorialOne"));
        var board = new[] { "A......A", "Aaa.Aaaa", "Aa..Aa..", "AaaAAaA." };
        Assert.Equal(board, Play.Board());
        // A drag on another brick, or a shift of only one cell, leaves the board as it was and
        // must log no NullReferenceException. Only the shift of -2 on the same brick fills and
        // removes a row.
        Play.Drag(0, 1, 1);
        Assert.Equal(board, Play.Board());
        Assert.DoesNotContain("NullReferenceException", Play.Logged.ToString());
        Play.Drag(4, 1, -1);
        Assert.Equal(board, Play.Board());
        Play.Drag(4, 1, -2);
        Play.Do("wait 3");
        Assert.Equal(board.Length - 1, Play.Board().Length);
        Assert.NotNull(Play.Find("TutorialPop"));
        Play.Do("click TutorialPop ContinueBtnClick", "wait 1");
        Assert.Null(Play.Find("TutorialPop"));
        Assert.Null(Play.Find("MaskHelper"));
        Assert.NotNull(Play.Find("Hand2"));
    }

    [Fact]
    public void SecondStartShowsTheNextLineTipUntilThePlayerTouches()
    {
        Play.Launch(1);
        Play.Do("click StartPage OnStartgameBtnClick", "wait 2");
        Assert.NotNull(Play.Find("NextLineTip"));
        // Settle runs first so that only the tap can be what removes the tip.
        Play.Settle();
        Play.Do("tap 0 0");
        Assert.Null(Play.Find("NextLineTip"));
    }

    [Fact]
    public void ThirdStartTeachesTheFoxWhichClearsTheTopRow()
    {
        Play.Launch(2);
        Play.Do("click StartPage OnStartgameBtnClick", "wait 2");
        Assert.NotNull(Play.Find("Hand3"));
        var before = Play.Board();
        Assert.Equal(4, before.Length);
        Play.Do("tap 3.5 -7.5", "wait 3");
        Assert.Null(Play.Find("Hand3"));
        // The tap clears the top row, so the new board equals the old one without its first
        // string.
        Assert.Equal(before[1..], Play.Board());
    }
}
