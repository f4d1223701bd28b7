using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as the start does: launch, then the player's commands.</summary>
static class Play
{
    static readonly string levels;
    public static StringWriter Printed, Logged;

    static Play()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        levels = JsonConvert.SerializeObject(ApplicationModel.levels);
    }

    public static string PrefsFile => Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "playerprefs.json");

    /// <summary>A launch on a fresh save of a player who has started the game startTimes times, with fixed random draws.</summary>
    public static void Launch(int startTimes, int diamonds = 0, bool learned = true, Action<Level> level = null, string locale = "en")
    {
        Mgl.I18n.SetLocale(locale);
        File.Delete(PrefsFile);
        EngineLoop.Start();
        ApplicationModel.LoadPrefab();
        ApplicationModel.StartTimes = startTimes;
        ApplicationModel.Learned = learned;
        ApplicationModel.Diamond = diamonds;
        ApplicationModel.dangeTipShowed = true;
        ApplicationModel.AdInfo = null;
        ApplicationModel.VideoCntDown = 0;
        ApplicationModel.levels = JsonConvert.DeserializeObject<List<Level>>(levels);
        level?.Invoke(ApplicationModel.levels[0]);
        typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(7));
        typeof(PlayManager).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(7));
        Console.SetOut(Printed = new StringWriter());
        Console.SetError(Logged = new StringWriter());
        Program.Launch();
    }

    /// <summary>Launches and starts a game from the Start page.</summary>
    public static void Game(int startTimes = 5, Action<Level> level = null, string locale = "en")
    {
        Launch(startTimes, level: level, locale: locale);
        Do("click StartPage OnStartgameBtnClick", "wait 2");
        Settle();
    }

    /// <summary>Rows of two bricks of 3 and two empty cells: nothing can fall or fill a row.</summary>
    public static void Threes(Level level)
    {
        level.lengthRatio = "3";
        level.emptyRatio = "2";
    }

    public static string Do(params string[] commands) => string.Concat(commands.Select(Program.Execute));

    public static GameObject Find(string name) => GameObject.Find(name);

    public static string Label(string name) => Find(name).GetComponent<TMPro.TextMeshProUGUI>().text;

    /// <summary>The board's rows from the top, as the start shows them.</summary>
    public static string[] Board() => Do("show").Split('\n').Where(l => l.Length == 8 && l.All(c => c == '.' || char.IsLetter(c))).ToArray();

    /// <summary>Drags the brick at (col, row) by cells and lets the board settle.</summary>
    public static void Drag(int col, int row, int cells)
    {
        float x = ApplicationModel.START_X + col + 0.5f, y = ApplicationModel.START_Y + row + 0.5f;
        Do($"drag {x} {y} {x + cells}", "wait 0.2");
        Settle();
    }

    /// <summary>Runs frames until the game has taken no lock on the player's input for half a second.</summary>
    public static void Settle()
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        FieldInfo locks = typeof(PlayManager).GetField("lockList", flags), bigMove = typeof(PlayManager).GetField("duringBigMove", flags);
        for (int free = 0, frames = 0; free < 15 && frames < 1200 && Find("PlayManager") != null; frames++)
        {
            var game = Find("PlayManager").GetComponent<PlayManager>();
            bool locked = ((List<bool>)locks.GetValue(game)).Count > 0 || (bool)bigMove.GetValue(game);
            free = locked ? 0 : free + 1;
            EngineLoop.Frame();
        }
    }

    /// <summary>Moves some brick one cell into an empty cell beside it; false when none can.</summary>
    public static bool MoveAny()
    {
        var board = Board();
        for (int r = 0; r < board.Length; r++)
        {
            var row = board[board.Length - 1 - r];
            for (int c = 0; c < 8; c++)
            {
                if (row[c] == '.' && c > 0 && row[c - 1] != '.')
                {
                    Drag(c - 1, r, 1);
                    return true;
                }
                if (row[c] == '.' && c < 7 && row[c + 1] != '.')
                {
                    Drag(c + 1, r, -1);
                    return true;
                }
            }
        }
        return false;
    }
}
