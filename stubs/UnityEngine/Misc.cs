// Stand-in for Unity's engine (UnityEngine): Time, Screen, Application, Debug, PlayerPrefs, SystemInfo, Handheld, WWW, Social, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } } // the host's clock: the sum of its steps
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * scale;
            now += deltaTime;
            unscaledNow += unscaled;
        }
        internal static void Reset() { now = unscaledNow = 0; deltaTime = unscaledDeltaTime = 0; frameCount = 0; scale = 1f; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 whatever the host window is; Unity reports the real screen or
        /// window size in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WP8Player, WSAPlayerARM, PSP2, PSM, PS4, XboxOne
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        static string dataPath = Path.GetFullPath("gamedata");

        public static string persistentDataPath
        {
            get { return dataPath; }
            set { dataPath = value; PlayerPrefs.Unload(); }
        }
        /// <summary>
        /// Always Android here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints the URL; Unity hands it to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("open URL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }

        // Writes a blank (black) PNG of the screen size times superSize under persistentDataPath.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            int k = Math.Max(1, superSize), w = Screen.width * k, h = Screen.height * k;
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[w + 1]; // filter byte, then one grey byte per pixel
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var header = new byte[13];
            BigEndian(header, 0, w); BigEndian(header, 4, h);
            header[8] = 8; // 8-bit greyscale
            using (var file = File.Create(path))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                Chunk(file, "IHDR", header);
                Chunk(file, "IDAT", pixels.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BigEndian(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= b[i];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, data.Length + 8, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + (message ?? "Null")); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + (message ?? "Null")); }
        internal static void LogException(Exception e) { Console.Out.WriteLine("Error: " + e); }
    }

    // Kept in memory and written through to playerprefs.txt under Application.persistentDataPath (one "kind<TAB>key<TAB>value" a line).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        internal static void Unload() { store = null; }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return store;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    if (p[0] == "i") store[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") store[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else store[key] = v;
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Store.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Store.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Store.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        /// <summary>
        /// Every set rewrites the whole file at once; Unity keeps changes in memory until Save or a
        /// normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Store[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Store[key] = value; Save(); }
        public static void SetString(string key, string value) { Store[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }

        public static void Save()
        {
            var lines = Store.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }

    public static class SystemInfo
    {
        static string id;
        /// <summary>
        /// Always Handheld; Unity reports the kind of device it runs on.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }

        // A stable id of this machine: a hash of /etc/machine-id, or of the host name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                if (seed.Length == 0) seed = Environment.MachineName;
                return id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints a line; Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate() { Console.Out.WriteLine("vibrate"); }
    }

    // There is no network: a request is printed and finishes at once with an error.
    public class WWW : IDisposable
    {
        public WWW(string url) { this.url = url; Console.Out.WriteLine("WWW " + url); }
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
        public string text { get { return ""; } }
        public void Dispose() { }
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public static class Social
    {
        static ISocialPlatform active;
        static readonly ISocialPlatform nobody = new NobodySignedIn();

        public static ISocialPlatform Active { get { return active ?? nobody; } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        // The platform before any other is activated: nobody ever signs in.
        sealed class NobodySignedIn : ISocialPlatform, ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public ILocalUser localUser { get { return this; } }
            public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
            public void ShowLeaderboardUI() { Console.Out.WriteLine("leaderboards: nobody is signed in"); }
            public void ShowAchievementsUI() { Console.Out.WriteLine("achievements: nobody is signed in"); }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    // Loads text assets from the Resources folder beside the program: <path>.txt or <path>.csv.
    public static class Resources
    {
        /// <summary>
        /// Only .txt and .csv files are found, each returned as a TextAsset; Unity's Resources.Load
        /// finds assets of any type.
        /// </summary>
        public static Object Load(string path)
        {
            foreach (var ext in new[] { ".txt", ".csv" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}
