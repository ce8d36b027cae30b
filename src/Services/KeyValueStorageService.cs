/*
 * Implements IKeyValueStorage by passing every get and set straight to Settings.AppSettings, with
 * one pair of methods each for bool, DateTime, int and string. The assembly attribute registers
 * the class with the Xamarin.Forms DependencyService, so callers can resolve it through the
 * interface. Each getter returns the given default when the key has no stored value.
 */
using System;
using Ralsarex.ZalviDex.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(Ralsarex.ZalviDex.Services.KeyValueStorageService))]
namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Key-value storage on the device's preferences (Plugin.Settings).
    /// </summary>
    public class KeyValueStorageService : IKeyValueStorage
    {
        public void SetBool(string key, bool value) => Settings.AppSettings.AddOrUpdateValue(key, value);

        public bool GetBool(string key, bool defaultValue) => Settings.AppSettings.GetValueOrDefault(key, defaultValue);

        public void SetDateTime(string key, DateTime value) => Settings.AppSettings.AddOrUpdateValue(key, value);

        public DateTime GetDateTime(string key, DateTime defaultValue) => Settings.AppSettings.GetValueOrDefault(key, defaultValue);

        public void SetInt(string key, int value) => Settings.AppSettings.AddOrUpdateValue(key, value);

        public int GetInt(string key, int defaultValue) => Settings.AppSettings.GetValueOrDefault(key, defaultValue);

        public void SetString(string key, string value) => Settings.AppSettings.AddOrUpdateValue(key, value);

        public string GetString(string key, string defaultValue) => Settings.AppSettings.GetValueOrDefault(key, defaultValue);
    }
}
