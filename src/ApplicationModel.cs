/*
 * The player's state and the game's tables. What is kept between launches is read from PlayerPrefs on
 * first use and written by SavePrefab. Changing the diamonds, the score, the level, the rank or the
 * reward video countdown raises the matching event.
 */
using System.Collections.Generic;
using Mgl;
using UnityEngine;

/// <summary>
/// One row of the levels table; NextLevel moves through the table by list position, and levelId is
/// what OnLevelChange passes on.
/// </summary>
public class Level {
    public int levelId;
    // The score total that moves the game to the next level.
    public int score;
    // Comma lists of brick lengths, colours (1-6, 6 electric) and empty cells per row to draw from.
    public string lengthRatio;
    public string colorRatio;
    public string emptyRatio;
    public float diamondRatio;
}

/// <summary>
/// One row of the ranks table; the saved value is rank, which LoadPrefab turns back into a position
/// in the table.
/// </summary>
public class RankInfo {
    public int rank;
    public int gem;
    public int exp;
}

public class AdInfo {
    public bool showInter;
    public float interRatio;
}

public static class ApplicationModel {

    // Origin and cell size of the 8-column board in the grid's local units.
    public const float START_X = -4f;
    public const float START_Y = -5f;
    public const float CELL_W = 1f;
    public const float CELL_H = 1f;

    // Seconds between two reward videos.
    public const int VIDEO_WAIT = 60;

    public delegate void DimondChange(int to);
    public static event DimondChange OnDimondChange;
    public delegate void ScoreChange(int score);
    public static event ScoreChange OnScoreChange;
    public delegate void LevelChange(int levelId);
    public static event LevelChange OnLevelChange;
    public delegate void RankChange();
    public static event RankChange OnRankChange;
    public delegate void RewardVideoCntDownReady(bool ready);
    public static event RewardVideoCntDownReady OnRewardVideoCntDownReady;

    /// <summary>
    /// NextLevel finds CurrentLevel here by reference, so a Level that is not in this list gives
    /// IndexOf -1 and the next call moves to levels[0].
    /// </summary>
    public static List<Level> levels = new List<Level> {
        new Level { levelId = 1, score = 300, lengthRatio = "1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,3,3,3,3", colorRatio = "1,2,3,4,5,6", emptyRatio = "1,1,2", diamondRatio = 0.05f },
        new Level { levelId = 2, score = 1000, lengthRatio = "1,1,1,1,1,1,2,2,2,2,2,3,3,3,4", colorRatio = "1,2,3,4,5,6", emptyRatio = "1,2,2", diamondRatio = 0.05f },
        new Level { levelId = 3, score = 2500, lengthRatio = "1,1,1,1,2,2,2,2,3,3,3,4,4", colorRatio = "1,2,3,4,5,5,6", emptyRatio = "1,2,2,3", diamondRatio = 0.04f },
        new Level { levelId = 4, score = 5000, lengthRatio = "1,1,1,2,2,2,3,3,3,4,4", colorRatio = "1,2,3,4,5,6", emptyRatio = "2,2,3", diamondRatio = 0.03f },
    };

    static List<RankInfo> ranks = new List<RankInfo> {
        new RankInfo { rank = 1, gem = 10, exp = 3 },
        new RankInfo { rank = 2, gem = 20, exp = 6 },
        new RankInfo { rank = 3, gem = 30, exp = 10 },
        new RankInfo { rank = 4, gem = 50, exp = 15 },
        new RankInfo { rank = 5, gem = 80, exp = 25 },
    };

    /// <summary>
    /// Static field initializers run in textual order, before the static constructor, so levels
    /// already holds its four entries here. The level is not saved, so each launch starts on
    /// levels[0].
    /// </summary>
    public static Level CurrentLevel = levels[0];
    public static bool Tutorial;
    public static AdInfo AdInfo;

    public static int BestScore;
    public static int StartTimes;
    public static bool Sound;
    public static bool Music;
    public static bool Learned;
    public static bool RemoveAd;
    public static int FirstBigMoveCnt;
    public static int SecondBigMoveCnt;
    public static int ThirdBigMoveCnt;
    public static int ExpStaged;
    public static int ExpNotStaged;
    public static bool dangeTipShowed;
    /// <summary>
    /// Position in ranks; LoadPrefab and nextRank keep it between 0 and ranks.Count - 1.
    /// </summary>
    static int rankIndex;

    /// <summary>
    /// Backing fields; writing them directly, as LoadPrefab and ResetVideoCntDown do, raises no
    /// event.
    /// </summary>
    static int diamond;
    static int currScore;
    static int videoCntDown;

    /// <summary>
    /// Runs once, before the first use of any non-constant member; const fields such as START_X are
    /// compiled into their callers and do not trigger it. The locale is set before the saved values
    /// are read.
    /// </summary>
    static ApplicationModel() {
        I18n.SetLocale(LanguageHelper.GetLocaleCodeSystemLanguage());
        LoadPrefab();
    }

    public static int Diamond {
        get { return diamond; }
        set {
            // Stores any value as given, negatives included, and raises OnDimondChange on every
            // set, even when the value is unchanged.
            diamond = value;
            if (OnDimondChange != null) {
                OnDimondChange(value);
            }
        }
    }

    public static int Curr_score {
        get { return currScore; }
        set {
            currScore = value;
            // BestScore only follows the score upward: with BestScore 800, setting 950 makes it
            // 950, and setting 0 for a new game leaves it at 950. It is kept across launches only
            // once SavePrefab runs.
            if (currScore > BestScore) {
                BestScore = currScore;
            }
            if (OnScoreChange != null) {
                OnScoreChange(value);
            }
        }
    }

    // Seconds until the next reward video; it stops at 0 and says so once.
    public static int VideoCntDown {
        get { return videoCntDown; }
        set {
            // Worked cases: from 1, setting -3 stores 0 and raises ready once; from 0, setting 0
            // or 5 raises nothing. videoCntDown starts at 0 and LoadPrefab does not read it, so
            // counting down raises nothing until ResetVideoCntDown has been called.
            int was = videoCntDown;
            videoCntDown = Mathf.Max(value, 0);
            if (was > 0 && videoCntDown == 0 && OnRewardVideoCntDownReady != null) {
                OnRewardVideoCntDownReady(true);
            }
        }
    }

    public static void ResetVideoCntDown() {
        // Writes the field directly, so the setter's ready check is skipped, then raises not-ready
        // on every call.
        videoCntDown = VIDEO_WAIT;
        if (OnRewardVideoCntDownReady != null) {
            OnRewardVideoCntDownReady(false);
        }
    }

    public static RankInfo CurrentRankInfo {
        get { return ranks[rankIndex]; }
    }

    // Stays on the last rank.
    public static void nextRank() {
        // OnRankChange is raised only when the rank actually moves.
        if (rankIndex < ranks.Count - 1) {
            rankIndex++;
            if (OnRankChange != null) {
                OnRankChange();
            }
        }
    }

    // Stays on the last level.
    public static void NextLevel() {
        // Example: on levels[1], index 1 is below 3, so the level becomes levels[2] and
        // OnLevelChange gets 3; on levels[3] nothing changes and no event is raised.
        int index = levels.IndexOf(CurrentLevel);
        if (index < levels.Count - 1) {
            CurrentLevel = levels[index + 1];
            if (OnLevelChange != null) {
                OnLevelChange(CurrentLevel.levelId);
            }
        }
    }

    public static void LoadPrefab() {
        // The default is the second argument of each GetInt: sound and music start on, each
        // big-move count at 3, the rest at 0. diamond is set through its field, so OnDimondChange
        // is not raised.
        diamond = PlayerPrefs.GetInt("Diamond", 0);
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        StartTimes = PlayerPrefs.GetInt("StartTimes", 0);
        Sound = PlayerPrefs.GetInt("Sound", 1) == 1;
        Music = PlayerPrefs.GetInt("Music", 1) == 1;
        Learned = PlayerPrefs.GetInt("Learned", 0) == 1;
        RemoveAd = PlayerPrefs.GetInt("RemoveAd", 0) == 1;
        FirstBigMoveCnt = PlayerPrefs.GetInt("FirstBigMoveCnt", 3);
        SecondBigMoveCnt = PlayerPrefs.GetInt("SecondBigMoveCnt", 3);
        ThirdBigMoveCnt = PlayerPrefs.GetInt("ThirdBigMoveCnt", 3);
        ExpStaged = PlayerPrefs.GetInt("ExpStaged", 0);
        ExpNotStaged = PlayerPrefs.GetInt("ExpNotStaged", 0);
        // The saved rank number is looked up in ranks; a number not in the table gives -1, which
        // Max turns into 0, the first rank.
        rankIndex = Mathf.Max(ranks.FindIndex(r => r.rank == PlayerPrefs.GetInt("Rank", 1)), 0);
        dangeTipShowed = PlayerPrefs.GetInt("dangeTipShowed", 0) == 1;
    }

    public static void SavePrefab() {
        // Writes every value LoadPrefab reads, under the same keys; the score, the level and the
        // video countdown are not stored. PlayerPrefs.Save then writes them to disk.
        PlayerPrefs.SetInt("Diamond", Diamond);
        PlayerPrefs.SetInt("BestScore", BestScore);
        PlayerPrefs.SetInt("StartTimes", StartTimes);
        PlayerPrefs.SetInt("Sound", Sound ? 1 : 0);
        PlayerPrefs.SetInt("Music", Music ? 1 : 0);
        PlayerPrefs.SetInt("Learned", Learned ? 1 : 0);
        PlayerPrefs.SetInt("RemoveAd", RemoveAd ? 1 : 0);
        PlayerPrefs.SetInt("FirstBigMoveCnt", FirstBigMoveCnt);
        PlayerPrefs.SetInt("SecondBigMoveCnt", SecondBigMoveCnt);
        PlayerPrefs.SetInt("ThirdBigMoveCnt", ThirdBigMoveCnt);
        PlayerPrefs.SetInt("ExpStaged", ExpStaged);
        PlayerPrefs.SetInt("ExpNotStaged", ExpNotStaged);
        PlayerPrefs.SetInt("Rank", CurrentRankInfo.rank);
        PlayerPrefs.SetInt("dangeTipShowed", dangeTipShowed ? 1 : 0);
        PlayerPrefs.Save();
    }
}
