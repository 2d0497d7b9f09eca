/*
 * Key-value settings store keyed by SettingType. It holds string and bool values through paired
 * overloads of StoreData and GetData, and also offers ContainsKey and ClearAllData.
 */
namespace Luxmeter.Services
{
    public enum SettingType
    {
        FirstName,
        Surname,
        Email,
        PhoneNumber,
        SendReportAutomatically,
        UseNewFilter
    }

    public interface IStorageService
    {
        void ClearAllData();
        bool ContainsKey(SettingType settingType);
        void StoreData(SettingType settingType, string data);
        void StoreData(SettingType settingType, bool data);
        string GetData(SettingType settingType, string defaultValue = null);
        /// <summary>
        /// Unlike the string overload, the bool read requires the caller to supply a default.
        /// </summary>
        bool GetData(SettingType settingType, bool defaultValue);
    }
}
