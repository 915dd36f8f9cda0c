// Stand-in for the Unity engine: utilities (Random, Mathf, Debug, Application, Screen, Color, Resources) and assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// Drawn from NextDouble, which is below 1 before rounding to float, whereas Unity's value
        /// and float Range include both ends.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => a < b ? a : b;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Max(int a, int b) => a > b ? a : b;

        public static float Max(float a, float b) => a > b ? a : b;

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Only a flag is set and the process keeps running, unlike Unity, which ends the
            // player.
            Host.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0, 0, 0, 0);

        public static Color black => new Color(0, 0, 0, 1);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();

        /// <summary>A registered asset, else a TextAsset from Resources/&lt;path&gt;.&lt;ext&gt; beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (registered.TryGetValue(path, out Object registeredAsset) && registeredAsset is T found && registeredAsset)
            {
                return found;
            }
            if (typeof(T) != typeof(TextAsset))
            {
                return null;
            }
            if (!texts.TryGetValue(path, out TextAsset asset))
            {
                string directory = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                string file = Path.GetFileName(path);
                foreach (string candidate in Directory.Exists(directory) ? Directory.GetFiles(directory, file + ".*") : new string[0])
                {
                    if (Path.GetFileNameWithoutExtension(candidate) == file)
                    {
                        asset = texts[path] = new TextAsset { name = file, text = File.ReadAllText(candidate) };
                        break;
                    }
                }
            }
            return asset as T;
        }

        public static void UnloadUnusedAssets() => texts.Clear();
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Material : Object
    {
    }

    public class ShaderVariantCollection : Object
    {
        public void WarmUp() => Debug.Log("Shaders warmed up: " + name);
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        /// <summary>False if the data is not a PNG (its signature and IHDR header).</summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 };
            // Only the header is checked and nothing is decoded, while Unity's LoadImage also
            // takes JPG data and fills the texture.
            return data != null && data.Length >= 24 && new ReadOnlySpan<byte>(data, 0, 16).SequenceEqual(signature);
        }
    }

    public class WWW
    {
        private readonly byte[] data;

        /// <summary>Only file:// addresses are read (at once); others load nothing.</summary>
        public WWW(string url)
        {
            if (url.StartsWith("file://") && File.Exists(new Uri(url).LocalPath))
            {
                data = File.ReadAllBytes(new Uri(url).LocalPath);
            }
        }

        public bool isDone => true;

        public Texture2D textureNonReadable
        {
            get
            {
                var texture = new Texture2D(2, 2);
                return data != null && texture.LoadImage(data, true) ? texture : null;
            }
        }

        /// <summary>Nothing native is held here.</summary>
        public void Dispose()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> delayed = new List<AudioSource>();
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private double startAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        /// <summary>
        /// No clip length is tracked, so a playing source stays playing until stopped, whereas in
        /// Unity it stops when the clip ends.
        /// </summary>
        public bool isPlaying => playing && !paused;

        public void Play() => PlayDelayed(0);

        /// <summary>Starts playing after that many seconds of unscaled time (at once for 0).</summary>
        public void PlayDelayed(float delay)
        {
            Stop();
            if (!live)
            {
                Debug.LogWarning("Can not play a disabled audio source");
            }
            else if (delay <= 0)
            {
                playing = true;
            }
            else
            {
                startAt = Time.real + delay;
                delayed.Add(this);
            }
        }

        public void Stop()
        {
            playing = paused = false;
            delayed.Remove(this);
        }

        public void Pause() => paused = true;

        public void UnPause() => paused = false;

        internal override void Turned(bool on)
        {
            if (!on)
            {
                Stop();
            }
        }

        internal static void Tick()
        {
            foreach (AudioSource source in delayed.ToArray())
            {
                if (source.startAt <= Time.real + 1e-6)
                {
                    delayed.Remove(source);
                    source.playing = true;
                }
            }
        }
    }

    public class Animator : Behaviour
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Only logs the snapshot name, and timeToReach is ignored, so no mix changes as it would
        /// in Unity.
        /// </summary>
        public void TransitionTo(float timeToReach) => Debug.Log("Audio snapshot: " + name);
    }
}
