// Stand-in for Plugin.Settings (Xam.Plugins.Settings, not served by NuGet here): the device's
// preferences, kept as a small JSON file in the local application data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => current.Value;
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "settings.json");

        Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                if (!Read().TryGetValue(key, out var text))
                    return defaultValue;
                if (typeof(T) == typeof(DateTime))
                    return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }
    }
}
