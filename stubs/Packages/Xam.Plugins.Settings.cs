// Stand-in for the Xam.Plugins.Settings package: string settings only, kept in a JSON file
// (settings.json, or <fileName>.json) in the LocalApplicationData folder. The file is read and
// written on every call, so values survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static bool IsSupported => true;

        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        static readonly object Gate = new object();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (Gate)
                return Read(fileName).TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            lock (Gate)
            {
                var values = Read(fileName);
                values[key] = value;
                Write(fileName, values);
                return true;
            }
        }

        public void Remove(string key, string fileName = null)
        {
            lock (Gate)
            {
                var values = Read(fileName);
                if (values.Remove(key))
                    Write(fileName, values);
            }
        }

        public void Clear(string fileName = null)
        {
            lock (Gate)
                Write(fileName, new Dictionary<string, string>());
        }

        static string PathOf(string fileName)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, (fileName ?? "settings") + ".json");
        }

        static Dictionary<string, string> Read(string fileName)
        {
            var path = PathOf(fileName);
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                ?? new Dictionary<string, string>();
        }

        static void Write(string fileName, Dictionary<string, string> values)
        {
            File.WriteAllText(PathOf(fileName), JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
