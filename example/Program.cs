// The start: plays the engine's part. It creates the persistent object, loads the Start scene and then runs
// the player's commands, one a line, from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // Holds no button: only the Android side sends it messages, such as a paid order.
    static GameObject persistent;

    public static void Main()
    {
        Launch();
        string line;
        while (!EngineLoop.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
    }

    public static void Launch()
    {
        EngineLoop.Start();
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.safeArea = new Rect(0, 0, 1080, 1860);
        EngineLoop.RegisterScene("Start", Scenes.BuildStart);
        EngineLoop.RegisterScene("Game", Scenes.BuildGame);
        persistent = new GameObject("HuaweiBridge");
        persistent.AddComponent<StatisticsController>();
        persistent.AddComponent<HuaweiBridge>();
        persistent.AddComponent<AdController>();
        SceneManager.LoadScene("Start");
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        Func<int, float> at = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? string.Empty : w[0])
        {
            case "":
                break;
            case "wait":
                EngineLoop.Run(at(1));
                break;
            case "drag":
                Pointer(at(1), at(2), true);
                for (int i = 1; i <= 5; i++)
                {
                    Pointer(at(1) + (at(3) - at(1)) * i / 5, at(2), true);
                }
                Pointer(at(3), at(2), false);
                break;
            case "tap":
                Pointer(at(1), at(2), true);
                Pointer(at(1), at(2), false);
                break;
            case "click":
                var target = w.Length > 2 ? GameObject.Find(w[1]) : null;
                if (target == null || target == persistent)
                {
                    return "no active object " + (w.Length > 1 ? w[1] : string.Empty) + "\n";
                }
                target.SendMessage(w[2], w.Length > 3 ? w[3] : null);
                EngineLoop.Frame();
                break;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                break;
            default:
                return "commands: wait S | drag X Y X2 | tap X Y | click OBJECT METHOD [ARG] | show | quit\n";
        }
        return string.Empty;
    }

    /// <summary>Puts the pointer at a world point for one frame.</summary>
    static void Pointer(float x, float y, bool held)
    {
        var v = Camera.main.WorldToViewportPoint(new Vector3(x, y));
        Input.SetMouse(new Vector3(v.x * Screen.width, v.y * Screen.height), held);
        EngineLoop.Frame();
    }

    /// <summary>
    /// Every active label's name and text, then the board from the top row down, a character a cell: '.' is
    /// empty, a brick's first cell is the capital letter of its colour (A-F, F electric), its others the small one.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder();
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>())
        {
            text.AppendLine(label.gameObject.name + ": " + label.text);
        }
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
        {
            text.AppendLine(label.gameObject.name + ": " + label.text);
        }
        var rows = new System.Collections.Generic.SortedDictionary<int, char[]>();
        foreach (var brick in UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.transform.parent != null && c.transform.parent.gameObject.name == "Grid"))
        {
            int size = Mathf.RoundToInt(brick.size.x / ApplicationModel.CELL_W);
            var p = brick.transform.localPosition;
            int col = Mathf.RoundToInt((p.x - ApplicationModel.START_X) / ApplicationModel.CELL_W - size / 2f);
            int row = Mathf.RoundToInt((p.y - ApplicationModel.START_Y) / ApplicationModel.CELL_H - 0.5f);
            if (!rows.ContainsKey(row))
            {
                rows[row] = "........".ToCharArray();
            }
            int colour = brick.GetComponent<SpriteRenderer>().sprite.name[0] - '0';
            for (int i = Math.Max(col, 0); i < Math.Min(col + size, 8); i++)
            {
                rows[row][i] = (char)((i == col ? 'A' : 'a') + colour);
            }
        }
        foreach (var row in rows.Reverse())
        {
            text.AppendLine(new string(row.Value));
        }
        return text.ToString();
    }
}
