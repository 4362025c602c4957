// Stand-in for Unity's Application, PlayerPrefs and Debug. The system's browser is a host program:
// OpenURL prints the address. PlayerPrefs live in the file that the setting UNITY_PREFS names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Engine.Start sets this from the host's argument; Unity's Application.version is
        /// read-only and comes from the project's player settings.
        /// </summary>
        public static string version { get; internal set; } = "0.0";

        public static event Func<bool> wantsToQuit;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>
        /// Asks every wantsToQuit handler; when none refuses, the player stops.
        /// </summary>
        public static void Quit()
        {
            bool quit = true;
            foreach (Func<bool> handler in wantsToQuit?.GetInvocationList() ?? new Delegate[0])
            {
                quit &= handler();
            }
            if (quit)
            {
                Engine.Stop();
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_PREFS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The player's log is standard error.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
