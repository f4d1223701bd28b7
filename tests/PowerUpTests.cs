/*
 * Checks the three paid power-ups, the dialog that buys more of them, the danger tip, the fox's
 * row clear and the reward-video countdown. Each test plays through the Play helper on the fixed
 * Threes board or a similar level. It then compares the board rows and the saved use counts.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PowerUpTests
{
    [Fact]
    public void HammerBreaksTheBiggestBricksIntoSingleCellsThreeTimesForOneUse()
    {
        Play.Game(5, Play.Threes);
        Play.Do("click PlayManager BigMoveHammer", "wait 8");
        // An upper-case run such as "CCC" is three single-cell bricks, each shown as its own start
        // letter.
        Assert.Equal(new[] { ".FffCcc.", "CCCAaa..", "CCC.AAA." }, Play.Board());
        // One use takes the saved count down to 2.
        Assert.Equal(2, ApplicationModel.FirstBigMoveCnt);
        int logged = Play.Logged.ToString().Length;
        Play.Do("click PlayManager BigMoveHammer", "wait 8");
        Assert.Equal(new[] { ".FF.CC..", "CCCFAAC.", "CCCAAAA." }, Play.Board());
        // The log is compared only from the length noted before the second use, so earlier
        // messages are not counted.
        Assert.Single(Regex.Matches(Play.Logged.ToString().Substring(logged), "will not elmiate line"));
        Assert.True(Play.MoveAny());
        // After the hammer, moves still work, so the input is no longer locked.
        Assert.NotEqual(new[] { ".FF.CC..", "CCCFAAC.", "CCCAAAA." }, Play.Board());
    }

    [Fact]
    public void CloudClearsTheBiggestBrickAndItsNeighbours()
    {
        Play.Game(5, Play.Threes);
        Play.Do("click PlayManager BigMoveLighting", "wait 8");
        Assert.Equal(new[] { ".FffCcc.", "...Aaa..", "....Aaa." }, Play.Board());
        Assert.Equal(2, ApplicationModel.SecondBigMoveCnt);
    }

    [Fact]
    public void FoxPickerClearsAllBricksOfTheFoxsColour()
    {
        Play.Game(5, Play.Threes);
        Play.Do("click PlayManager BigMovePicker", "wait 8");
        Assert.Equal(new[] { ".Fff....", "Ccc.....", "Ccc.Ccc." }, Play.Board());
        Assert.Equal(2, ApplicationModel.ThirdBigMoveCnt);
    }

    [Fact]
    public void WithNoUseLeftTheConvertDialogBuysThreeUsesAtItsPriceOrOpensTheStore()
    {
        Play.Game(5, Play.Threes);
        ApplicationModel.FirstBigMoveCnt = 0;
        ApplicationModel.SecondBigMoveCnt = 0;
        ApplicationModel.Diamond = 30;
        Play.Do("click PlayManager BigMoveHammer");
        // The hammer costs 30 diamonds, so buying it with exactly 30 leaves 0 and gives 3 uses.
        Assert.Equal("30", Play.Label("ConvertPrice"));
        Assert.Equal("将大块方块击碎成小方块", Play.Label("ConvertDesp"));
        Play.Do("click Convert OnBuyBtnPress");
        Assert.Null(Play.Find("Convert"));
        Assert.Equal(0, ApplicationModel.Diamond);
        Assert.Equal(3, ApplicationModel.FirstBigMoveCnt);

        ApplicationModel.Diamond = 39;
        Play.Do("click PlayManager BigMoveLighting");
        // The cloud costs 40, and 39 is one short, so the store opens and neither diamonds nor
        // uses change.
        Assert.Equal("40", Play.Label("ConvertPrice"));
        Play.Do("click Convert OnBuyBtnPress");
        Assert.NotNull(Play.Find("Store"));
        Assert.Equal(39, ApplicationModel.Diamond);
        Assert.Equal(0, ApplicationModel.SecondBigMoveCnt);
    }

    [Fact]
    public void DangerTipShowsOnceAPowerUpThePlayerHasAndFiresIt()
    {
        Play.Game(5, Play.Threes);
        ApplicationModel.dangeTipShowed = false;
        // With no hammer uses, the tip offers the cloud instead.
        ApplicationModel.FirstBigMoveCnt = 0;
        for (int i = 0; i < 6; i++)
        {
            Play.MoveAny();
        }
        Assert.Null(Play.Find("DangerTip"));
        // The seventh move takes the board to 10 rows, where the tip first appears.
        Play.MoveAny();
        Assert.Equal("Thunder Cloud", Play.Label("TipName"));
        Assert.Equal("Thunder Cloud can help you", Play.Label("TipHelp"));
        Assert.Equal("Clears a block and the blocks around it", Play.Label("TipDesp"));
        Assert.True(ApplicationModel.dangeTipShowed);
        Play.Do("click DangerTip OnBigMoveBtnClick", "wait 8");
        Assert.Null(Play.Find("DangerTip"));
        Assert.Equal(2, ApplicationModel.SecondBigMoveCnt);
    }

    [Fact]
    public void FoxIsReadyAfterThirtyMovesAndTappingItClearsTheTopRow()
    {
        // Single-cell bricks with one empty cell per row always leave a brick beside an empty
        // cell, so MoveAny can keep moving.
        Play.Game(5, l => { l.lengthRatio = "1"; l.emptyRatio = "1"; });
        for (int i = 0; i < 30; i++)
        {
            Play.MoveAny();
        }
        Assert.Null(Play.Find("FoxReady(Clone)"));
        Play.MoveAny();
        Assert.NotNull(Play.Find("FoxReady(Clone)"));
        var before = Play.Board();
        Play.Do("tap 3.5 -7.5", "wait 3");
        Assert.Null(Play.Find("FoxReady(Clone)"));
        // The board afterwards is the earlier board with its top row gone.
        Assert.Equal(before[1..], Play.Board());
    }

    [Fact]
    public void RewardVideoFlagShowsWhenTheCountdownIsReadyAndHidesWhenItRestarts()
    {
        Play.Game(5);
        Assert.NotNull(Play.Find("VideoReadyFlag"));
        ApplicationModel.ResetVideoCntDown();
        Assert.Null(Play.Find("VideoReadyFlag"));
        Play.Do("wait 3");
        // The countdown falls by one per second of waiting.
        Assert.Equal(ApplicationModel.VIDEO_WAIT - 3, ApplicationModel.VideoCntDown);
        ApplicationModel.VideoCntDown = 2;
        Play.Do("wait 3");
        // It stops at 0 instead of going below it, and the flag shows again.
        Assert.Equal(0, ApplicationModel.VideoCntDown);
        Assert.NotNull(Play.Find("VideoReadyFlag"));
    }
}
