// Stand-in for the game engine (UnityEngine): objects, components, transforms and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool IsGone => destroyed;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsGone;
            bool bNull = ReferenceEquals(b, null) || b.IsGone;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original) => original.Clone(null);

        public static GameObject Instantiate(GameObject original, Transform parent) => original.Clone(parent);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation is ignored here; Unity applies it to the copy.
            return original.Clone(null, position);
        }

        /// <summary>Destroys a game object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            var go = obj as GameObject;
            // Components and other objects that are not game objects are ignored here, while
            // Unity's Destroy also removes a component from its object.
            if (!ReferenceEquals(go, null))
            {
                EngineLoop.destroyQueue.Add(new KeyValuePair<GameObject, float>(go, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.keep = true;
        }

        /// <summary>Components of type T on active objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return EngineLoop.ActiveObjects().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool withTransform)
        {
            this.name = name;
            EngineLoop.roots.Add(this);
            if (withTransform)
            {
                transform = new RectTransform { gameObject = this };
                components.Add(transform);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                EngineLoop.Propagate(this, !was);
            }
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                EngineLoop.Propagate(this, true);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are included here; Unity's overloads without includeInactive skip
            // inactive objects.
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>Calls the method of that name on every behaviour of this object, with the argument converted to its parameter.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                // A missing method is skipped without a message here; Unity's default
                // RequireReceiver option logs an error when no behaviour has it.
                if (m != null)
                {
                    var p = m.GetParameters();
                    EngineLoop.Guard(() => m.Invoke(c, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType) }));
                }
            }
        }

        /// <summary>The active object of that name.</summary>
        public static GameObject Find(string name) => EngineLoop.ActiveObjects().FirstOrDefault(go => go.name == name);

        internal GameObject Clone(Transform parent, Vector3? position = null)
        {
            var copy = CloneTree(parent);
            copy.name = name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            if (copy.activeInHierarchy)
            {
                EngineLoop.Propagate(copy, true);
            }
            return copy;
        }

        GameObject CloneTree(Transform parent)
        {
            var copy = new GameObject(name, false) { tag = tag, active = active };
            foreach (var c in components)
            {
                copy.components.Add(c.CloneFor(copy));
            }
            copy.transform = (Transform)copy.components[0];
            copy.transform.SetParent(parent, false);
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.CloneTree(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool IsGone => destroyed || (!ReferenceEquals(gameObject, null) && gameObject.destroyed);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component CloneFor(GameObject owner)
        {
            // Fields are copied as they are, so a reference to the original or one of its children
            // still points there; Unity remaps such references to the matching parts of the copy.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.OnCloned();
            return c;
        }

        internal virtual void OnCloned() { }

        public override string ToString() => gameObject?.name + " (" + GetType().Name + ")";
    }

    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float resumeAt;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        internal override void OnCloned()
        {
            awoken = started = live = false;
        }

        /// <summary>Runs the routine to its first yield now; the frame loop resumes it. An inactive behaviour starts nothing.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Returns null without a message, where Unity logs an error for a coroutine started on
            // an inactive object.
            if (!live || IsGone)
            {
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            if (EngineLoop.Step(c))
            {
                EngineLoop.routines.Add(c);
            }
            return c;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        internal override void OnCloned()
        {
            parentT = null;
            children = new List<Transform>();
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                EngineLoop.roots.Remove(gameObject);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                EngineLoop.roots.Add(gameObject);
            }
            // Only the position is kept; world scale changes with the new parent, whereas Unity
            // also keeps rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            // Parent rotation is ignored here, unlike Unity, where a rotated parent turns its
            // children's world positions.
            get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
            set
            {
                if (parentT == null)
                {
                    localPosition = value;
                    return;
                }
                var s = parentT.lossyScale;
                var d = value - parentT.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulers)
        {
            eulerAngles += eulers;
        }
    }

    /// <summary>Every object's transform. The pivot is the centre; anchoredPosition is the local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Anchors are ignored by offsetMin, offsetMax and rect here, which sit around the centre;
        /// Unity measures offsets from the anchors and widens rect by the parent's size between
        /// stretched anchors.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set
            {
                var max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = (value + max) * 0.5f;
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set
            {
                var min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = (min + value) * 0.5f;
            }
        }

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
