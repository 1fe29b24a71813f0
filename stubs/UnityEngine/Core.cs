// Stand-in for the Unity engine's core services: time, input, random numbers, logging, the
// application, PlayerPrefs, the screen, coroutine yields and WWW. Only the members the game's
// scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta;

        public static float time { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        /// <summary>The frame step times timeScale; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime
        {
            get { return Host.inFixedStep ? fixedDeltaTime : frameDelta; }
            internal set { frameDelta = value; }
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        F12
    }

    public static class Input
    {
        public static bool GetMouseButton(int button)
        {
            // Only button 0 can ever be reported as held in this stub; Unity also reports buttons
            // 1 and 2.
            return button == 0 && Host.mouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keysDown.Contains(key);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)random.NextDouble(); }
        }

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        /// <summary>max is included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)random.NextDouble();
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        private static void Write(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            if (!string.IsNullOrEmpty(stackTrace))
            {
                Console.WriteLine(stackTrace);
            }
            Application.Report(message, stackTrace, type);
        }

        public static void Log(object message)
        {
            // Log and LogError hand logMessageReceived an empty stack trace in this stub, whereas
            // Unity by default passes the script's stack trace.
            Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message == null ? "Null" : message.ToString(), string.Empty, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>Where PlayerPrefs and captures are kept; the host sets it.</summary>
        public static string persistentDataPath = "";

        internal static void Report(string message, string stackTrace, LogType type)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(message, stackTrace, type);
            }
        }

        public static void Quit()
        {
            Host.quitRequested = true;
        }

        /// <summary>
        /// Writes a PNG of the screen size times superSize under persistentDataPath; nothing is
        /// rendered here, so the image is blank.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize);
            // The file is written at once in this stub; Unity writes the capture at the end of the
            // frame.
            Png.Write(Path.Combine(persistentDataPath, filename), Screen.width * scale, Screen.height * scale);
        }
    }

    /// <summary>A plain RGB PNG writer for blank images.</summary>
    internal static class Png
    {
        internal static void Write(string path, int width, int height)
        {
            using (FileStream file = File.Create(path))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                BigEndian(header, 0, width);
                BigEndian(header, 4, height);
                header[8] = 8;
                header[9] = 2;
                Chunk(file, "IHDR", header);
                MemoryStream data = new MemoryStream();
                using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
                {
                    byte[] row = new byte[1 + width * 3];
                    for (int y = 0; y < height; y++)
                    {
                        zlib.Write(row, 0, row.Length);
                    }
                }
                Chunk(file, "IDAT", data.ToArray());
                Chunk(file, "IEND", new byte[0]);
            }
        }

        private static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void Chunk(Stream stream, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            stream.Write(head, 0, 8);
            stream.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            stream.Write(tail, 0, 4);
        }
    }

    /// <summary>Saved settings, kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString();
            // Every SetInt, SetString and DeleteAll writes the file straight away in this stub;
            // Unity keeps changes in memory until Save is called or the application quits.
            Save();
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out string v) ? v : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values in this stub; Unity reports the size of the real screen or window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped in this stub; Unity keeps them in the attribute's min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.IEnumerator routine;
        internal object wait;
        internal Coroutine waiter;
        internal bool done;
        internal int yieldedFrame;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Whether what it waits on is over, checked after Update.</summary>
        internal bool Due()
        {
            if (wait is WaitForSeconds)
            {
                return Host.time >= resumeAt;
            }
            if (wait is WaitUntil until)
            {
                return until.predicate();
            }
            if (wait is WWW www)
            {
                return www.isDone;
            }
            return !(wait is WaitForEndOfFrame || wait is Coroutine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>An HTTP GET; a failed request ends with error set and empty text.</summary>
    public class WWW : IDisposable
    {
        /// <summary>
        /// Requests fail after ten seconds in this stub; Unity's WWW sets no such time limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => client.GetStringAsync(url, cancel.Token));
        }

        /// <summary>Ends the request if it still runs, and frees what it holds.</summary>
        public void Dispose()
        {
            cancel.Cancel();
            cancel.Dispose();
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string text
        {
            get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; }
        }

        public string error
        {
            get { return request.IsFaulted ? request.Exception.InnerException.Message : null; }
        }
    }
}
