// Stand-in for the game engine (UnityEngine, UnityEngine.UI, TMPro): renderer-side components as plain data,
// and an Animator that sends the animation events the start attaches to its triggers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum ParticleSystemEmissionType
    {
        Time,
        Distance
    }

    public class ParticleSystem : Component
    {
        Vector3 shapeScale;
        float rate;
        ParticleSystemEmissionType emissionType;
        Burst burst;

        /// <summary>Particles emitted by Emit, counted.</summary>
        public int particleCount { get; private set; }

        public ShapeModule shape => new ShapeModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        public void Emit(int count)
        {
            particleCount += count;
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;

            public Vector3 scale
            {
                get { return system.shapeScale; }
                set { system.shapeScale = value; }
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }

            public ParticleSystemEmissionType type
            {
                get { return system.emissionType; }
                set { system.emissionType = value; }
            }

            public void SetBurst(int index, Burst burst)
            {
                system.burst = burst;
            }
        }

        public struct Burst
        {
            public float time, count;

            public Burst(float time, float count) { this.time = time; this.count = count; }
        }
    }

    /// <summary>
    /// Plays the events the start attached to a trigger: each is sent to the object at its time. The events of the
    /// default state, trigger "", play when the object becomes active. A trigger already playing is not queued again.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        Dictionary<string, List<KeyValuePair<float, string>>> clips = new Dictionary<string, List<KeyValuePair<float, string>>>();
        string playing;

        public void AddEvent(string trigger, float time, string method)
        {
            if (!clips.ContainsKey(trigger))
            {
                clips[trigger] = new List<KeyValuePair<float, string>>();
            }
            clips[trigger].Add(new KeyValuePair<float, string>(time, method));
        }

        public void SetTrigger(string trigger)
        {
            if (playing != trigger && clips.ContainsKey(trigger))
            {
                playing = trigger;
                StartCoroutine(Play(clips[trigger]));
            }
        }

        IEnumerator Play(List<KeyValuePair<float, string>> events)
        {
            float at = 0;
            foreach (var e in events)
            {
                yield return new WaitForSeconds(e.Key - at);
                at = e.Key;
                gameObject.SendMessage(e.Value);
            }
            playing = null;
        }

        void OnEnable()
        {
            playing = null;
            SetTrigger(string.Empty);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>Blank sprites have no size of their own to take.</summary>
        public void SetNativeSize()
        {
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public float fontSize = 36;
        public float characterSpacing;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
