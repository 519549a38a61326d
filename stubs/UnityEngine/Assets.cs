// Stand-in for the Unity engine: assets, audio, PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }

        // A UTF-8 byte-order mark stays at the start, as in Unity.
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        // Length in seconds from the WAV header: data size / byte rate.
        internal static float WavLength(byte[] wav)
        {
            int byteRate = 0;
            for (var i = 12; i + 8 <= wav.Length;)
            {
                var id = Encoding.ASCII.GetString(wav, i, 4);
                var size = BitConverter.ToInt32(wav, i + 4);
                if (id == "fmt " && i + 20 <= wav.Length)
                    byteRate = BitConverter.ToInt32(wav, i + 16);
                if (id == "data")
                    return byteRate > 0 ? (float)Math.Min(size, wav.Length - i - 8) / byteRate : 0;
                i += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        private static readonly (string Extension, Type Type)[] _kinds =
        {
            (".xml", typeof(TextAsset)), (".wav", typeof(AudioClip)), (".png", typeof(Sprite))
        };
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Looks in the folder "Resources" beside the program for path + ".xml", ".wav" or ".png",
        /// as in Unity without regard to case; null when missing.
        /// </summary>
        private static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var kind in _kinds.Where(k => type.IsAssignableFrom(k.Type)))
            {
                var file = Path.Combine(folder, path + kind.Extension);
                if (!File.Exists(file))
                {
                    file = Directory.Exists(folder) ? Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                        .FirstOrDefault(f => string.Equals(Path.GetRelativePath(folder, f), path + kind.Extension, StringComparison.OrdinalIgnoreCase)) : null;
                    if (file == null)
                        continue;
                }
                if (!_cache.TryGetValue(file, out var asset))
                {
                    // Only .xml files become TextAssets in this stub, unlike Unity, which also
                    // loads .txt, .json, .bytes and other text files as TextAsset.
                    var data = File.ReadAllBytes(file);
                    if (kind.Type == typeof(TextAsset))
                        asset = new TextAsset { bytes = data };
                    else if (kind.Type == typeof(AudioClip))
                        asset = new AudioClip { length = AudioClip.WavLength(data) };
                    else
                        asset = new Sprite();
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    _cache[file] = asset;
                }
                return asset;
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Playback is only a simulated end time in this stub; no sound is produced, unlike Unity.
        /// </summary>
        [NonSerialized] private double _endTime = -1;

        // True until the clip's length has passed in simulated time since Play.
        public bool isPlaying => clip != null && EngineHost.time < _endTime;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.Log("Can not play a disabled audio source");
                return;
            }
            _endTime = clip != null ? EngineHost.time + clip.length : -1;
        }

        public void Stop()
        {
            _endTime = -1;
        }

        private void OnDisable()
        {
            Stop();
        }
    }

    /// <summary>
    /// Kept in prefs.json in the folder named by TRAINER_PREFS_DIR (default: a folder in the
    /// user's config folder), written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;
        private static string _file;

        internal static void Load()
        {
            var folder = Environment.GetEnvironmentVariable("TRAINER_PREFS_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "LanguageProficiencyTrainer");
            _file = Path.Combine(folder, "prefs.json");
            _store = File.Exists(_file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_file)) : new Store();
        }

        private static Store Prefs
        {
            get
            {
                if (_store == null)
                    Load();
                return _store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Prefs.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Prefs.Ints[key] = value;
            // Every Set writes the file at once in this stub, unlike Unity, which writes prefs to
            // disk only on Save or when the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Prefs.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Prefs.Strings[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Remove(key))
                Save();
        }

        // A key holds one kind of value at a time.
        private static bool Remove(string key)
        {
            return Prefs.Ints.Remove(key) | Prefs.Floats.Remove(key) | Prefs.Strings.Remove(key);
        }

        public static void Save()
        {
            var json = JsonSerializer.Serialize(Prefs);
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, json);
        }
    }

    /// <summary>
    /// A real HTTP request run in the background: GET, or POST of the given body as a form.
    /// </summary>
    public class WWW
    {
        /// <summary>
        /// Requests give up after 10 seconds in this stub and set error, unlike Unity's WWW, which
        /// has no such timeout.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task _request;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            _request = Task.Run(() => Send(url, postData));
        }

        public string text { get; private set; } = "";

        // Set on a failed connection or a non-success status.
        public string error { get; private set; }

        public bool isDone => _request.IsCompleted;

        internal void Wait()
        {
            _request.Wait();
        }

        private async Task Send(string url, byte[] postData)
        {
            try
            {
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await _client.GetAsync(url);
                }
                else
                {
                    var content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await _client.PostAsync(url, content);
                }
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
