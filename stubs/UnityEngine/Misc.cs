// Stand-in for the rest of Unity's engine API that the scripts call (log, colours, prefs, screen,
// camera, input, time, sound, animation, sprites, shaders and blits), which can't be had here.
// Sound, animation and drawing are plain: they keep what they were given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> s_names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
            { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
            { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
            { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" }, { "maroon", "#800000" },
            { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" }, { "teal", "#008080" },
            { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" },
        };

        /// <summary>
        /// Reads #RGB, #RRGGBB, #RRGGBBAA or a colour name; anything else gives false.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (htmlString == null)
            {
                return false;
            }
            string hex = s_names.TryGetValue(htmlString, out string named) ? named : htmlString;
            if (!hex.StartsWith("#") || !uint.TryParse(hex.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                return false;
            }
            // Only lengths 4, 7 and 9 parse, so a four-digit #RGBA string gives false in this
            // stub. Unity also accepts #RGBA.
            switch (hex.Length)
            {
                case 4:
                    color = new Color(((value >> 8) & 15) / 15f, ((value >> 4) & 15) / 15f, (value & 15) / 15f);
                    return true;
                case 7:
                    value = (value << 8) | 255;
                    break;
                case 9:
                    break;
                default:
                    return false;
            }
            color = new Color((value >> 24) / 255f, ((value >> 16) & 255) / 255f, ((value >> 8) & 255) / 255f, (value & 255) / 255f);
            return true;
        }
    }

    /// <summary>
    /// Kept in a small file in the user's application-data folder: read on first use, written by
    /// SetInt and DeleteAll.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string s_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Program", "PlayerPrefs.txt");
        static Dictionary<string, int> s_ints;

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_ints == null)
                {
                    s_ints = new Dictionary<string, int>();
                    if (File.Exists(s_path))
                    {
                        foreach (string line in File.ReadAllLines(s_path))
                        {
                            int split = line.LastIndexOf('=');
                            s_ints[line.Substring(0, split)] = int.Parse(line.Substring(split + 1), CultureInfo.InvariantCulture);
                        }
                    }
                }
                return s_ints;
            }
        }

        /// <summary>
        /// A new start of the game reads the file again.
        /// </summary>
        internal static void Forget()
        {
            s_ints = null;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Each SetInt rewrites the file at once here. Unity keeps changes in memory and writes
        /// them on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Ints.Clear();
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_path));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in s_ints)
            {
                lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(s_path, lines);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        /// <summary>
        /// The monitor's resolution.
        /// </summary>
        public static Resolution currentResolution
        {
            // Fixed at 1920 by 1080 in this stub whatever the display, unlike Unity, which reports
            // the monitor's actual mode.
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        /// <summary>
        /// Width, height and full-screen change at once here. In Unity the switch happens when the
        /// current frame finishes, so Screen.width shows the old size until then.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// The first active camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                // The Camera component's enabled flag is not checked here. Unity's Camera.main
                // skips disabled cameras.
                GameObject go = EngineLoop.s_objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Application
    {
        internal static bool s_quitRequested;

        /// <summary>
        /// True once Quit was called; the host stops then.
        /// </summary>
        public static bool isQuitRequested
        {
            get { return s_quitRequested; }
        }

        public static void Quit()
        {
            s_quitRequested = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            playedOneShots.Add(oneShot);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string lastTrigger;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f);
        public Sprite sprite;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> s_globals = new Dictionary<string, float>();

        public static void SetGlobalFloat(string name, float value)
        {
            s_globals[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return s_globals.TryGetValue(name, out float value) ? value : 0f;
        }
    }

    public class Material : Object
    {
        public readonly Shader shader;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetColor(string name, Color value)
        {
            values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Object
    {
        public int width;
        public int height;
        public RenderTextureFormat format;

        /// <summary>
        /// The depth argument is ignored in this stub. Unity keeps it as the texture's depth-buffer
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer) { format = format };
        }

        /// <summary>
        /// Does nothing here. In Unity it hands the texture back to the pool that GetTemporary
        /// draws from.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// The blits of the last frame: source, destination, material and pass.
        /// </summary>
        public static readonly List<(RenderTexture source, RenderTexture dest, Material material, int pass)> blits = new List<(RenderTexture, RenderTexture, Material, int)>();

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
            blits.Add((source, dest, mat, pass));
        }
    }
}
