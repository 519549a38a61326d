// Stand-in for the Unity engine: values, the application, the machine, input and scenes.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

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

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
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
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9
    }

    public static class Input
    {
        // Keys pressed with EngineHost.PressKey count during the next frame only.
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // The upper bound is excluded.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        private static string _version;

        // The stand-in is always the desktop Linux player.
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The product's version as set in the build, without a "+commit" suffix.
        /// </summary>
        public static string version
        {
            get
            {
                if (_version == null)
                {
                    var v = typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                    _version = v.Split('+')[0];
                }
                return _version;
            }
        }

        public static void Quit()
        {
            // Only sets the host's flag and the program keeps running, unlike Unity's player,
            // which shuts down.
            EngineHost.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
            // The URL is only printed and recorded, whereas Unity hands it to the system to open.
            EngineHost.LastOpenedUrl = url;
        }
    }

    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        public static string operatingSystem => RuntimeInformation.OSDescription;

        /// <summary>
        /// 40 lower-case hex digits: the SHA1 of this machine's machine-id, or of its name.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    var id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                    _deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080 here, whereas Unity reports the display's actual mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    }

    /// <summary>
    /// The copy buffer is only a string held in memory, not the system clipboard that Unity reads
    /// and writes.
    /// </summary>
    public static class GUIUtility
    {
        // The clipboard.
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
    }

    /// <summary>
    /// Progress goes up by a quarter each frame; the frame after it reached 1 the scene the host
    /// registered is built and the operation is done.
    /// </summary>
    public class AsyncOperation
    {
        internal Action build;

        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal void Advance()
        {
            if (progress >= 1f)
            {
                build?.Invoke();
                isDone = true;
            }
            else
                progress = Math.Min(1f, progress + 0.25f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // An unregistered name leaves build null, so the operation still completes but builds
            // nothing, whereas Unity logs an error and returns null. Nor are the objects already
            // loaded destroyed, as Unity's default single mode does.
            EngineHost.scenes.TryGetValue(sceneName, out op.build);
            EngineHost.operations.Add(op);
            return op;
        }
    }
}
