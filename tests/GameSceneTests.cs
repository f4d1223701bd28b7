/*
 * Drives whole games through the Play helper and checks what the board, labels, saved values and
 * printed output show afterwards. Each test launches on a fresh save with fixed random draws, so
 * boards and scores come out the same on every run. Board rows read from the top, and each brick
 * is an upper-case letter followed by lower-case ones. Drag and MoveAny count rows from the
 * bottom.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    static int Runs(char[] letters) => Play.Board().Sum(r => r.Count(c => letters.Contains(c)));

    [Fact]
    public void RowsComeFromTheLevelPoolsAndADragMovesABrickIntoTheEmptyCellsBesideIt()
    {
        Play.Game(5, Play.Threes);
        Assert.Equal(new[] { ".FffCcc.", "CccAaa..", "Ccc.Aaa." }, Play.Board());
        Assert.All(Play.Board(), r => Assert.Matches("^(\\.*[A-F][a-f]{2}){2}\\.*$", r));

        // The bottom row's only empty cell is at column 3, so a drag of three cells moves the
        // brick just one cell. A new row then arrives at the bottom.
        Play.Drag(4, 0, -3);
        Assert.Equal(new[] { ".FffCcc.", "CccAaa..", "CccAaa..", ".Fff.Aaa" }, Play.Board());
        Play.Drag(0, 1, 1);
        Assert.Equal(4, Play.Board().Length);
        Play.Drag(3, 2, 4);
        Assert.Equal("CccAaa..", Play.Board()[2].Substring(0, 8));
        Assert.Equal(5, Play.Board().Length);
    }

    [Fact]
    public void FullRowsClearWithComboPointsAndTheNextLevelsFactor()
    {
        // Every row is one colour, and level 1 is set to end at 5 points, so the first cleared row
        // moves the game to level 2.
        Play.Launch(5, level: l => { l.colorRatio = "1"; l.score = 5; });
        Play.Do("click StartPage Tutorial", "wait 5", "click PlayManager TutorialStartStageOne", "wait 2");
        Play.Do("drag 0.5 -3.5 -1.5", "wait 2.5");
        Assert.Equal("Level 2!", Play.Label("LevelDesp(Clone)"));
        Assert.Equal("x2 Score", Play.Label("LevelFactor"));
        Assert.Equal("x2 Combo!", Play.Label("ComboText(Clone)"));
        Assert.Equal("Background2", Play.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
        Play.Do("wait 3");
        // The score is cells × level factor × combo for each cleared row: 8 × 1 × 1 for the first
        // and 8 × 2 × 2 for the second, 40 in all.
        Assert.Equal(8 * 1 * 1 + 8 * 2 * 2, ApplicationModel.Curr_score);
        Assert.Equal(2, ApplicationModel.CurrentLevel.levelId);
    }

    [Fact]
    public void ElectricBricksClearTheirNeighboursWithTheRow()
    {
        Play.Launch(5, level: l => l.colorRatio = "6");
        Play.Do("click StartPage Tutorial", "wait 5", "click PlayManager TutorialStartStageOne", "wait 2");
        Play.Drag(4, 1, -2);
        Play.Do("wait 3");
        Assert.Equal(8, ApplicationModel.Curr_score);
        // The row cleared with only one brick left standing above it, and the board shrank to 3
        // rows.
        Assert.Equal("F.......", Play.Board()[0]);
        Assert.Equal(3, Play.Board().Length);
    }

    [Fact]
    public void DiamondBricksPayADiamondWhenTheirRowClears()
    {
        Play.Game(5, l => { l.lengthRatio = "1"; l.emptyRatio = "1"; l.colorRatio = "1"; l.diamondRatio = 1; });
        Play.Do("wait 3");
        Assert.True(ApplicationModel.Diamond > 0);
        // Only a positive multiple of 8, a whole row's cells, is required, since more than one row
        // may clear during the wait.
        Assert.Equal(0, ApplicationModel.Diamond % 8);
    }

    [Fact]
    public void GameOverAtElevenRowsShowsScoreBestAndDiamondsAndItsButtonsWork()
    {
        Play.Game(5, Play.Threes);
        ApplicationModel.Diamond = 9;
        // Each move adds a row, so seven moves take the starting 3 rows to 10, one short of the
        // eleven that end the game.
        for (int i = 0; i < 7; i++)
        {
            Play.MoveAny();
        }
        Assert.Equal(10, Play.Board().Length);
        Assert.Null(Play.Find("GameOver"));
        PlayToGameOver();
        Assert.Equal(new string[0], Play.Board());
        var shown = Play.Do("show");
        // Threes rows never fill, so the score stays 0, while the 9 diamonds set before play are
        // shown unchanged.
        Assert.Contains("GameOverScore: 0", shown);
        Assert.Contains("GameOverBest: BEST : 0", shown);
        Assert.Contains("GameOverDiamond: 9", shown);
        Play.Do("click GameOver ShareUs", "wait 1");
        Assert.Contains("share: screenshot", Play.Printed.ToString());

        Play.Do("click GameOver Retry", "wait 2");
        Assert.Null(Play.Find("GameOver"));
        // Retry starts a fresh game with the usual 3 starting rows.
        Assert.Equal(3, Play.Board().Length);
        PlayToGameOver();
        Play.Do("click GameOver Home", "wait 1");
        Assert.NotNull(Play.Find("StartPage"));
    }

    static void PlayToGameOver()
    {
        // The loop body is empty on purpose. Each MoveAny call makes one move, and the loop stops
        // at game over, on the start page, or when no brick can move. The wait then gives the
        // game-over panel time to appear.
        while (Play.Find("GameOver") == null && Play.Find("StartPage") == null && Play.MoveAny())
        {
        }
        Play.Do("wait 5");
    }

    [Fact]
    public void TheVeryFirstGameReturnsToStartAtGameOver()
    {
        // A start count of 0 makes this the player's first game.
        Play.Game(0, Play.Threes);
        PlayToGameOver();
        Assert.NotNull(Play.Find("WelcomeGift"));
    }

    [Fact]
    public void PauseResumeStoreAndExitToStartStagingExp()
    {
        Play.Game(5, l => l.score = 0);
        Play.Do("click PlayManager OnPauseBtnClicked", "wait 1");
        // After a second, the pause panel has slid to the centre, x = 0.
        Assert.Equal(0, Play.Find("PausePanel").transform.localPosition.x);
        Play.Do("click PlayManager OnResumeBtnClicked");
        Assert.Null(Play.Find("Pause"));
        Play.Do("click PlayManager OnStoreBtnClicked", "wait 1");
        Assert.NotNull(Play.Find("Store"));
        Play.Do("click PlayManager OnStoreCloseBtnClicked");
        Assert.Null(Play.Find("Store"));

        // A nonzero score is needed before exiting, so that it can be staged as experience.
        ApplicationModel.Curr_score = 1;
        Play.Do("click PlayManager OnExitBtnClicked", "wait 1");
        Assert.NotNull(Play.Find("StartPage"));
        Assert.Equal(1, ApplicationModel.ExpStaged);
        Assert.Contains("ad: banner hidden", Play.Printed.ToString());
    }
}
