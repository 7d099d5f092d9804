// Stand-in for Xam.Plugins.Settings (not served by any registry here): a real key/value store of
// strings and bools kept in a JSON file beside the running program, as the device keeps an app's
// preferences.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// The settings members that the app calls.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> implementation = new Lazy<ISettings>(() => new FileSettings(Path.Combine(AppContext.BaseDirectory, "Settings.json")));

        public static ISettings Current => implementation.Value;
    }

    /// <summary>
    /// Every call reads the file afresh and every change writes it back, so the file is the only
    /// state and a removed file reads as empty settings.
    /// </summary>
    public class FileSettings : ISettings
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public FileSettings(string path)
        {
            _path = path;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return Load().TryGetValue(key, out string value) && bool.TryParse(value, out bool parsed) ? parsed : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            return Change(values => values[key] = value);
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return Change(values => values[key] = value.ToString());
        }

        public void Remove(string key)
        {
            Change(values => values.Remove(key));
        }

        private Dictionary<string, string> Load()
        {
            lock (_lock)
            {
                if (!File.Exists(_path))
                {
                    return new Dictionary<string, string>();
                }
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>();
            }
        }

        private bool Change(Action<Dictionary<string, string>> change)
        {
            lock (_lock)
            {
                var values = Load();
                change(values);
                File.WriteAllText(_path, JsonConvert.SerializeObject(values));
                return true;
            }
        }
    }
}
