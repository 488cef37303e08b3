// Stand-in for the Unity engine (UnityEngine), which can't run here: only the members that the game's
// scripts, the example and the tests call. Engine is the host's side: it loads a built scene and runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> created = new List<GameObject>();
        static List<GameObject> scene = new List<GameObject>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static float time;

        internal static void Created(GameObject _go) { created.Add(_go); }

        // Загружает сцену из всех созданных объектов, кроме префабов: сначала Awake всех компонентов
        public static void Load(params GameObject[] _prefabs)
        {
            scene = created.Where(go => !_prefabs.Contains(go)).ToList();
            created.Clear();
            foreach (GameObject go in scene.ToArray())
                go.Awake();
        }

        internal static void Add(GameObject _go)
        {
            scene.Add(_go);
            _go.Awake();
        }

        internal static void Remove(GameObject _go) { scene.Remove(_go); }

        public static void Frame(float _deltaTime)
        {
            frame++;
            time += _deltaTime;
            Time.deltaTime = _deltaTime;
            foreach (GameObject go in scene.ToArray())
                foreach (MonoBehaviour mb in go.Behaviours())
                {
                    if (!mb.started) { mb.started = true; Call(mb, "Start"); }
                    Call(mb, "Update");
                }
            foreach (GameObject go in scene.ToArray())
                foreach (MonoBehaviour mb in go.Behaviours())
                    mb.RunTimers();
        }

        public static void Run(float _seconds)
        {
            for (int i = 0; i < Math.Round(_seconds * 60); i++)
                Frame(1f / 60);
        }

        internal static void Call(object _target, string _name, object _value = null)
        {
            Type type = _target.GetType();
            if (!methods.TryGetValue((type, _name), out MethodInfo m))
                methods[(type, _name)] = m = type.GetMethod(_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (m == null) return;
            try { m.Invoke(m.IsStatic ? null : _target, m.GetParameters().Length == 0 ? null : new[] { _value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject _original, Vector3 _position, Quaternion _rotation)
        {
            GameObject clone = _original.Clone();
            clone.transform.position = _position;
            Engine.Add(clone);
            return clone;
        }

        public static void Destroy(Object _obj)
        {
            if (_obj is GameObject go) Engine.Remove(go);
        }

        internal Object Copy() { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Engine.Created(this);
        }

        GameObject() { }

        public bool activeSelf { get { return active; } }

        public void SetActive(bool _value) { active = _value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public void SendMessage(string _methodName, object _value = null)
        {
            if (!active) return;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(mb, _methodName, _value);
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            return active ? components.OfType<MonoBehaviour>().Where(mb => mb.enabled).ToArray() : new MonoBehaviour[0];
        }

        internal void Awake()
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(mb, "Awake");
        }

        // Копия объекта; ссылки копии на части оригинала указывают на её собственные части
        internal GameObject Clone()
        {
            GameObject go = new GameObject { name = name + "(Clone)", active = active };
            Dictionary<Object, Object> parts = new Dictionary<Object, Object> { { this, go } };
            foreach (Component c in components)
            {
                Component copy = (Component)c.Copy();
                copy.gameObject = go;
                if (copy is MonoBehaviour mb) mb.Reset();
                go.components.Add(copy);
                parts[c] = copy;
            }
            go.transform = (Transform)parts[transform];
            foreach (Component c in go.components)
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && parts.TryGetValue(o, out Object part))
                            f.SetValue(c, part);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine { public IEnumerator body; public int frame; public float time; }

        internal bool started;
        List<Routine> routines = new List<Routine>();
        List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        internal void Reset()
        {
            started = false;
            routines = new List<Routine>();
            invokes = new List<KeyValuePair<string, float>>();
        }

        public void StartCoroutine(IEnumerator _routine)
        {
            Routine r = new Routine { body = _routine };
            if (Step(r)) routines.Add(r);
        }

        public void Invoke(string _methodName, float _time)
        {
            invokes.Add(new KeyValuePair<string, float>(_methodName, Engine.time + _time));
        }

        static bool Step(Routine _r)
        {
            if (!_r.body.MoveNext()) return false;
            _r.frame = Engine.frame + 1;
            _r.time = _r.body.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
            return true;
        }

        internal void RunTimers()
        {
            foreach (Routine r in routines.ToArray())
                if (Engine.frame >= r.frame && Engine.time >= r.time && !Step(r))
                    routines.Remove(r);
            foreach (KeyValuePair<string, float> inv in invokes.ToArray())
                if (Engine.time >= inv.Value)
                {
                    invokes.Remove(inv);
                    Engine.Call(this, inv.Key);
                }
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    public class HideInInspector : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float _x, float _y) { x = _x; y = _y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float _x, float _y, float _z = 0) { x = _x; y = _y; z = _z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int _min, int _max) { return random.Next(_min, _max); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object _message) { Console.WriteLine(_message); }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
    }

    // Значения хранятся в файле в папке программы, так что следующий запуск находит сохранение
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values = File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static string Get(string _key, object _default)
        {
            return values.TryGetValue(_key, out string v) ? v : Convert.ToString(_default, System.Globalization.CultureInfo.InvariantCulture);
        }

        static void Set(string _key, object _value)
        {
            values[_key] = Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture);
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string _key, int _default = 0) { return int.Parse(Get(_key, _default)); }
        public static float GetFloat(string _key, float _default = 0) { return float.Parse(Get(_key, _default), System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string _key, string _default = "") { return Get(_key, _default); }
        public static void SetInt(string _key, int _value) { Set(_key, _value); }
        public static void SetFloat(string _key, float _value) { Set(_key, _value); }
        public static void SetString(string _key, string _value) { Set(_key, _value); }

        public static void DeleteAll()
        {
            values.Clear();
            File.Delete(path);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string _path)
        {
            return new TextAsset { name = _path, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", _path + ".txt")) };
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size;
        public Vector2 offset;
    }

    // Анимация: запоминает триггер; событие в конце клипа триггера посылается объекту аниматора
    public class Animator : Behaviour
    {
        public string lastTrigger = "none";
        public Dictionary<string, string> clipEndEvents = new Dictionary<string, string>();

        public void SetTrigger(string _name)
        {
            lastTrigger = _name;
            if (clipEndEvents.TryGetValue(_name, out string ev))
                gameObject.SendMessage(ev);
        }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip _clip)
        {
            if (AudioListener.volume > 0)
                Console.WriteLine("sound " + _clip.name);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        public Vector3 ScreenToWorldPoint(Vector3 _position) { return _position; }
    }
}
