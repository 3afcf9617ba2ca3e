// Stand-in for the engine's value types and services (UnityEngine): vectors, colours, maths, time,
// random numbers, logging, JSON, resources, sprites, audio and the sign-in and leaderboard service,
// with the members that the project's code calls.
using System;
using System.IO;
using System.Text.Json;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 negativeInfinity => new Vector2(float.NegativeInfinity, float.NegativeInfinity);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Unlike Unity, where == on vectors allows a tiny tolerance, this stub compares exactly,
        /// so positions that differ by rounding are unequal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;

        /// <summary>
        /// Both ends are included.
        /// </summary>
        public static float Range(float min, float max) => Math.Min(max, min + (float)(_random.NextDouble() * 1.0000001) * (max - min));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        internal static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Public fields of [Serializable] types, handed to System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: a TextAsset from NAME.txt, an AudioClip by name.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            // Unlike Unity, which gives null for a missing asset, this stub gives a named clip for
            // any path.
            return (T)(Object)new AudioClip { name = path };
        }

        /// <summary>
        /// Unity unloads assets here; this stub does nothing.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>
    /// The speaker's stand-in: playing prints the clip's name and volume.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play() => Debug.Log($"[AudioSource] play {clip.name} volume {volume}{(loop ? " loop" : "")}");
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => Debug.Log($"[AudioSource] play {oneShot.name} volume {volumeScale}");
    }

    /// <summary>
    /// The sign-in and leaderboard service's stand-in: signing in succeeds, a reported score is printed.
    /// </summary>
    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"[Social] ReportScore : board={board}; score={score}");
            // Unlike the real service, which can fail, this stub always reports success.
            callback(true);
        }

        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                // Signing in always succeeds in this stub.
                callback(true);
            }
        }
    }

    /// <summary>
    /// A blank placeholder with a name and a size.
    /// </summary>
    public class Sprite : Object
    {
        internal readonly Vector2 Size;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            Size = size;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        public Bounds bounds => new Bounds { center = transform.position, size = sprite.Size };
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Canvas : Behaviour
    {
    }
}
