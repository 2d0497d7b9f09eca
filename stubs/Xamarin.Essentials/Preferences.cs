// Stand-in for Xamarin.Essentials Preferences (its netstandard build throws here): the app's key/value settings,
// kept in a JSON file, <LocalApplicationData>/Luxmeter/preferences.json, whose path is worked out on every call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Gate = new object();

        /// <summary>The settings file; LocalApplicationData is $XDG_DATA_HOME, else $HOME/.local/share.</summary>
        private static string FilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                "Luxmeter", "preferences.json");

        public static bool ContainsKey(string key) => Use(values => values.ContainsKey(key), false);

        public static string Get(string key, string defaultValue) =>
            Use(values => values.TryGetValue(key, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue, false);

        public static bool Get(string key, bool defaultValue) =>
            Use(values => values.TryGetValue(key, out var value) && (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
                ? value.GetBoolean()
                : defaultValue, false);

        /// <summary>Stores the text; null removes the key, as on the phone.</summary>
        public static void Set(string key, string value) => Use(values =>
        {
            if (value == null)
            {
                values.Remove(key);
            }
            else
            {
                values[key] = JsonSerializer.SerializeToElement(value);
            }
            return true;
        }, true);

        public static void Set(string key, bool value) => Use(values => values[key] = JsonSerializer.SerializeToElement(value), true);

        public static void Remove(string key) => Use(values => values.Remove(key), true);

        public static void Clear() => Use(values =>
        {
            values.Clear();
            return true;
        }, true);

        /// <summary>Reads the file (none yet: no values), runs the action and, when it changes values, writes the file back.</summary>
        private static T Use<T>(Func<Dictionary<string, JsonElement>, T> action, bool writes)
        {
            lock (Gate)
            {
                var path = FilePath;
                var values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new Dictionary<string, JsonElement>()
                    : new Dictionary<string, JsonElement>();
                var result = action(values);
                if (writes)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var temporary = path + ".tmp";
                    File.WriteAllText(temporary, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
                    File.Move(temporary, path, true);
                }
                return result;
            }
        }
    }
}
