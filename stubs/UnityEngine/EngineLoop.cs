// Stand-in for the game engine (UnityEngine): the frame loop, scenes, coroutines and simulated time.
// The start drives it: EngineLoop.Start at launch, RegisterScene for each scene builder, Frame or Run for time.
// What a script throws is printed to the error log and the loop goes on; a coroutine that throws ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<KeyValuePair<GameObject, float>> destroyQueue = new List<KeyValuePair<GameObject, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        static int loading, frame;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        /// <summary>A fresh launch: no objects, tweens, time or input; saved preferences are read again on their next use.</summary>
        public static void Start()
        {
            foreach (var go in roots.ToArray())
            {
                DestroyNow(go);
            }
            routines.Clear();
            destroyQueue.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            pendingScene = null;
            quit = false;
            frame = 0;
            Time.time = Time.timeSinceLevelLoad = 0;
            Input.SetMouse(Vector3.zero, false);
            PlayerPrefs.values = null;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameStep) && !quit; i++)
            {
                Frame();
            }
        }

        /// <summary>One frame: Start and Update of each live behaviour, coroutines, tweens, end of frame, destroys, then a pending scene load.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameStep;
            Time.time = frame * FrameStep;
            Time.timeSinceLevelLoad += FrameStep;
            Input.BeginFrame();
            var behaviours = ActiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => b.live && !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            // Only Start and Update are called here; Unity also runs FixedUpdate and LateUpdate,
            // which no behaviour receives in this stub.
            foreach (var b in behaviours.Where(b => b.live && b.started))
            {
                Call(b, "Update");
            }
            Resume(false);
            DG.Tweening.DOTween.Update(FrameStep);
            Resume(true);
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null)
            {
                LoadNow();
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.active).Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--)
                {
                    if (go.transform.children[i].gameObject.active)
                    {
                        stack.Push(go.transform.children[i].gameObject);
                    }
                }
            }
        }

        static void LoadNow()
        {
            // An unregistered scene name throws KeyNotFoundException out of Frame here, where
            // Unity logs an error and loads nothing.
            var build = scenes[pendingScene];
            pendingScene = null;
            foreach (var go in roots.Where(r => !r.keep).ToArray())
            {
                DestroyNow(go);
            }
            DG.Tweening.DOTween.tweens.Clear();
            Time.timeSinceLevelLoad = 0;
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
            }
            foreach (var go in roots.ToArray().Where(r => r.activeInHierarchy))
            {
                Propagate(go, true);
            }
        }

        /// <summary>Awake (once) and OnEnable, or OnDisable, for the behaviours of an object and its active children.</summary>
        internal static void Propagate(GameObject go, bool enable)
        {
            if (loading > 0)
            {
                return;
            }
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (enable && !b.live && go.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    b.live = true;
                    Call(b, "OnEnable");
                }
                else if (!enable && b.live)
                {
                    b.live = false;
                    routines.RemoveAll(r => r.owner == b);
                    Call(b, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Propagate(child.gameObject, enable);
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            // Only OnDisable reaches the behaviours here; Unity also calls OnDestroy on each of
            // them, which this stub never does.
            if (go.activeInHierarchy)
            {
                Propagate(go, false);
            }
            go.transform.SetParent(null, false);
            roots.Remove(go);
            foreach (var t in go.GetComponentsInChildren<Transform>())
            {
                t.gameObject.destroyed = true;
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            Guard(() => b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(b, null));
        }

        /// <summary>Runs a script's code; what it throws is printed to the error log, as the engine does, and the caller goes on.</summary>
        internal static void Guard(Action script)
        {
            try
            {
                script();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                bool due = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && frame > c.frame && Time.time >= c.resumeAt - 1e-4f;
                if (!due || !routines.Contains(c))
                {
                    continue;
                }
                if (!c.owner.live || c.owner.IsGone || !Step(c))
                {
                    routines.Remove(c);
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended or thrown.</summary>
        internal static bool Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more)
            {
                return false;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            var w = c.wait as WaitForSeconds;
            // Any yield other than WaitForSeconds or WaitForEndOfFrame resumes on the next frame,
            // so a yielded Coroutine or IEnumerator is not waited for, unlike Unity, which waits
            // until it finishes.
            c.resumeAt = Time.time + (w == null ? 0 : w.seconds);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.pendingScene = sceneName;
        }
    }
}
