/*
 * Stores settings in Xamarin.Essentials Preferences, keyed by the SettingType member name, so
 * renaming a member loses its stored value.
 */
using System;
using Xamarin.Essentials;

namespace Luxmeter.Services
{
    public class StorageService : IStorageService
    {
        public void ClearAllData()
        {
            // Clears every preference in the default store, not only the keys written through this
            // class.
            Preferences.Clear();
        }

        public bool ContainsKey(SettingType settingType)
        {
            return Preferences.ContainsKey(Enum.GetName(typeof(SettingType), settingType));
        }

        public void StoreData(SettingType settingType, string data)
        {
            Preferences.Set(Enum.GetName(typeof(SettingType), settingType), data);
        }

        /// <summary>
        /// The bool and string overloads use the same key name for a given setting.
        /// </summary>
        public void StoreData(SettingType settingType, bool data)
        {
            Preferences.Set(Enum.GetName(typeof(SettingType), settingType), data);
        }

        public bool GetData(SettingType settingType, bool defaultValue)
        {
            return Preferences.Get(Enum.GetName(typeof(SettingType), settingType), defaultValue);
        }

        public string GetData(SettingType settingType, string defaultValue = null)
        {
            // Returns null by default when the key is missing.
            return Preferences.Get(Enum.GetName(typeof(SettingType), settingType), defaultValue);
        }
    }
}
