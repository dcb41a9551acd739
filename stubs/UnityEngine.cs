// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop, scene loading,
// time, input, sound, animation and saved settings. Nothing is drawn and there is no physics: what
// the engine would show or play is printed as a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player's part: the scenes in build order, the loaded scene's objects and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static readonly List<(string name, Action build)> scenes = new();
        public static List<GameObject> objects = new();
        public static int loaded;
        public static int? pending;
        public static bool quit;
        internal static readonly List<Timer> timers = new();

        public static void Load(int index)
        {
            Console.WriteLine("scene " + scenes[index].name);
            objects = new List<GameObject>();
            timers.Clear();
            pending = null;
            loaded = index;
            scenes[index].build();
            foreach (GameObject o in objects.ToList())
                if (o.activeInHierarchy) o.Wake();
        }

        /// <summary>
        /// One frame of 1/60 s: Start, Update and LateUpdate, then due Invokes and coroutine steps,
        /// then a scene load asked for during the frame.
        /// </summary>
        public static void Frame()
        {
            // Unity's deltaTime follows the real frame time. Here every frame is exactly 1/60 s
            // times timeScale, so waits give the same result on every run.
            Time.deltaTime = Time.timeScale / 60f;
            List<MonoBehaviour> all = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in all)
                if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in all)
                if (Live(b)) Call(b, "Update");
            foreach (MonoBehaviour b in all)
                if (Live(b)) Call(b, "LateUpdate");
            // Unity resumes coroutines after Update and before LateUpdate. This stub runs both
            // Invokes and coroutine steps only after LateUpdate.
            foreach (Timer t in timers.ToList())
            {
                if (!timers.Contains(t) || (t.wait -= Time.deltaTime) > 1e-4f) continue;
                if (t.routine != null) Step(t);
                else { timers.Remove(t); Call(t.owner, t.name); }
            }
            Input.keyDown = null;
            if (pending is int scene) Load(scene);
        }

        static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        internal static void Step(Timer t)
        {
            if (t.routine.MoveNext()) t.wait = (t.routine.Current as WaitForSeconds)?.seconds ?? 0f;
            else timers.Remove(t);
        }

        /// <summary>Calls a script's method by name, as the engine's messages do; absent is skipped.</summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        /// <summary>Sends a message to every script on the object, enabled or not.</summary>
        public static void Send(GameObject target, string method, params object[] args)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                Call(b, method, args);
        }
    }

    internal class Timer
    {
        public MonoBehaviour owner;
        public string name;
        public float wait;
        public IEnumerator routine;
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                // MemberwiseClone is shallow, so the copy's components share every reference-type
                // field, such as a list, with the original. Unity instead clones serialized fields
                // and the children as well; here the children are not copied.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
                if (k is Transform t) copy.transform = t;
            }
            if (copy.activeSelf) copy.Wake();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.Active.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new();
        bool awoken;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only this object is woken. Children that become active in the hierarchy along with
            // it get no Awake here, unlike in Unity, and this stub never calls OnEnable or
            // OnDisable.
            if (activeInHierarchy) Wake();
        }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour) Engine.Call(c, "Awake");
                if (c is Animator a) foreach (StateMachineBehaviour s in a.behaviours) Engine.Call(s, "Awake");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t) { components.Remove(transform); transform = t; }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal static IEnumerable<GameObject> Active => Engine.objects.Where(o => o.activeInHierarchy);
        /// <summary>
        /// A name containing "/" is compared as a whole, unlike Unity's Find, which reads it as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);
        public static GameObject FindWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>World position and rotation. A child does not follow its parent.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) =>
            Engine.timers.Add(new Timer { owner = this, name = methodName, wait = time });

        public void CancelInvoke(string methodName) =>
            Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName && t.routine == null);

        public void StartCoroutine(string methodName)
        {
            var t = new Timer { owner = this, name = methodName, routine = (IEnumerator)Engine.Call(this, methodName) };
            Engine.timers.Add(t);
            Engine.Step(t);
        }

        public void StopCoroutine(string methodName) =>
            Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName && t.routine != null);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    /// <summary>Ints kept in playerprefs.txt, one "KEY VALUE" a line, in the folder the game starts from.</summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";

        public static Dictionary<string, int> Load() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static int GetInt(string key) => Load().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + " " + p.Value));
        }
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loaded;
        public static void LoadLevel(int index) => Engine.pending = index;
        /// <summary>
        /// An unknown name gives index -1, so the next Frame's Load throws, whereas Unity logs an
        /// error and loads nothing.
        /// </summary>
        public static void LoadLevel(string name) => Engine.pending = Engine.scenes.FindIndex(s => s.name == name);
        public static void OpenURL(string url) => Console.WriteLine("url " + url);
        public static void Quit() { Console.WriteLine("quit"); Engine.quit = true; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static KeyCode? keyDown;
        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public class Animator : Behaviour
    {
        public readonly List<StateMachineBehaviour> behaviours = new();
        readonly Dictionary<string, float> floats = new();
        public void SetTrigger(string name) => Console.WriteLine("animation " + name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Collider : Behaviour { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class CharacterController : Collider
    {
        /// <summary>True until the start's "ground off".</summary>
        public bool isGrounded = true;

        public void Move(Vector3 motion)
        {
            if (enabled) transform.position += motion;
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }
}
