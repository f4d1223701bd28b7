// Stand-in for the game engine (UnityEngine): input, screen, camera, 2D physics, preferences, web requests,
// the Android bridge and the application itself, headless.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        /// <summary>The process's UI culture: its language's English name, Chinese by script or region, the invariant culture as English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                SystemLanguage language;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                if (culture.Equals(CultureInfo.InvariantCulture))
                {
                    return SystemLanguage.English;
                }
                var neutral = culture.IsNeutralCulture ? culture : culture.Parent;
                return Enum.TryParse(neutral.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string productName => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;

        /// <summary>The package id the game is built under.</summary>
        public static string identifier => "com.example." + productName;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            EngineLoop.quit = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant();
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static Rect safeArea { get; set; } = new Rect(0, 0, 1080, 1920);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public struct Touch
    {
        public int fingerId;
    }

    /// <summary>The mouse as the start sets it; there are no touches.</summary>
    public static class Input
    {
        static bool held, wasHeld, down, up;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => 0;

        /// <summary>For the start: where the pointer is and whether the button is held during the next frame.</summary>
        public static void SetMouse(Vector3 screenPosition, bool buttonHeld)
        {
            mousePosition = screenPosition;
            held = buttonHeld;
        }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
        }

        public static Touch GetTouch(int index) => new Touch();

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    /// <summary>A fixed orthographic camera at the origin that shows 20 world units of the screen's height.</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();

        static float PixelsPerUnit => Screen.height / 20f;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            return new Vector3((p.x * PixelsPerUnit + Screen.width / 2f) / Screen.width, (p.y * PixelsPerUnit + Screen.height / 2f) / Screen.height, p.z);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 p)
        {
            var c = transform.position;
            var s = Vector3.Scale(transform.lossyScale, size);
            return Math.Abs(p.x - c.x) <= Math.Abs(s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the first active box collider whose world box holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.Contains(origin)) };
        }
    }

    /// <summary>Ints kept in playerprefs.json in the folder the setting GAME_DATA_DIR names, else the current folder.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? ".", "playerprefs.json");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>
    /// A GET request, done when constructed. The setting WWW_HOST_MAP maps a scheme and host to an address on
    /// this machine ("https://host=http://127.0.0.1:8090", several joined by ';'); an unmapped host fails as with no network.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            var map = (Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? string.Empty).Split(';')
                .Select(e => e.Split(new[] { '=' }, 2)).FirstOrDefault(e => e.Length == 2 && url.StartsWith(e[0] + "/"));
            if (map == null)
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                var response = client.GetAsync(map[1] + url.Substring(map[0].Length)).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// The game's Android activity, where billing is unpaid: payForProduct ends in the message OnFail to the
        /// object HuaweiBridge; checkOrders finds no undelivered order.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("android: " + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "payForProduct")
            {
                GameObject.Find("HuaweiBridge")?.SendMessage("OnFail", "unpaid");
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>No UI is ever under the pointer: buttons are pressed through SendMessage.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject => null;

        public bool IsPointerOverGameObject() => false;

        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
