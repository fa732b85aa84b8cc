// Stand-in for the Unity engine: parts that keep what is set and draw nothing, and the small services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("Opened " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 whatever the host, where Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever camera the object search finds first, with no check of the MainCamera
        /// tag that Unity's Camera.main requires.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public sealed class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        /// <summary>A blank sprite of that size in world units.</summary>
        public static Sprite Create(string name, Vector2 size) => new Sprite { name = name, bounds = new Bounds(Vector3.zero, size) };
    }

    public class Material : Object
    {
        public Color color { get; set; }

        public Material(string name, Color color)
        {
            this.name = name;
            this.color = color;
        }

        /// <summary>
        /// The property name is ignored and the one colour is returned, where Unity looks up the
        /// named shader property.
        /// </summary>
        public Color GetColor(string propertyName) => color;
    }

    public class Renderer : Component
    {
        private Material material_;

        /// <summary>material and sharedMaterial are one reference, so colours match by reference.</summary>
        public Material material { get => material_; set => material_ = value; }
        /// <summary>
        /// Unity instead gives a renderer its own copy of the material the first time material is
        /// read.
        /// </summary>
        public Material sharedMaterial { get => material_; set => material_ = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        private MinMaxGradient startColor, lifetimeColor, trailColor, trailLifetimeColor;
        private MinMaxCurve startSize, rateOverTime;
        private int particleCount;
        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public TrailModule trails => new TrailModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Clear() => particleCount = 0;
        /// <summary>
        /// Only a count is kept: no particles are simulated, drawn or aged out, so the count never
        /// falls except by Clear.
        /// </summary>
        public void Emit(int count) => particleCount += count;

        /// <summary>The modules are handles: what is set on a copy is set on the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
            public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value; }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient color { get => system.lifetimeColor; set => system.lifetimeColor = value; }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient colorOverTrail { get => system.trailColor; set => system.trailColor = value; }
            public MinMaxGradient colorOverLifetime { get => system.trailLifetimeColor; set => system.trailLifetimeColor = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
        }
    }

    public sealed class AnimationClip : Object
    {
    }

    /// <summary>A clip's event: at that many seconds the method is sent to the animator's object.</summary>
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>Plays clips by trigger or state name; a clip here is its list of events, given as scene data.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, AnimationEvent[]> clips = new Dictionary<string, AnimationEvent[]>();
        private AnimationEvent[] playing;
        private float elapsed;
        private int next;

        /// <summary>The clip played each time the animator is enabled, if any.</summary>
        public string defaultClip { get; set; }

        public void AddClip(string name, params AnimationEvent[] events) => clips[name] = events;

        /// <summary>
        /// The trigger name is played at once as a clip name, where Unity sets a parameter that its
        /// state machine's transitions read.
        /// </summary>
        public void SetTrigger(string name) => Play(name);

        public void Play(string stateName)
        {
            clips.TryGetValue(stateName, out playing);
            elapsed = 0;
            next = 0;
        }

        private void OnEnable()
        {
            if (defaultClip != null)
            {
                Play(defaultClip);
            }
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            while (playing != null && next < playing.Length && playing[next].time <= elapsed)
            {
                gameObject.SendMessage(playing[next++].functionName);
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>No sound is made: each play prints the clip and its volume.</summary>
    public class AudioSource : Behaviour
    {
        private double playedAt = double.MinValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying => clip != null && Engine.realTime < playedAt + clip.length;

        public void Play()
        {
            playedAt = Engine.realTime;
            PlayClipAtPoint(clip, transform.position, mute ? 0f : volume);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) =>
            Console.WriteLine($"Sound {clip?.name} at volume {volume}");
    }

    /// <summary>In memory, and in a file once the host names one.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        /// <summary>Keeps the prefs in that file from now on, starting from what it holds.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = new Dictionary<string, object>();
            if (File.Exists(path))
            {
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                {
                    values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
        }
    }

    /// <summary>Public fields to JSON and back, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Serializes public properties as well as public fields, and ignores private fields marked
        /// SerializeField, where Unity's JsonUtility takes fields only, private ones included when
        /// marked.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
