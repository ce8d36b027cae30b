using System;

namespace Ralsarex.ZalviDex.Services
{
    /// <summary>
    /// Interface IKeyValueStorage, encapsulating the access to key value pair storage.
    /// </summary>
    public interface IKeyValueStorage
    {
        /// <summary>
        /// Sets a bool value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        void SetBool(string key, bool value);

        /// <summary>
        /// Gets a bool value
        /// </summary>
        /// <returns><c>true</c>, if bool was gotten, <c>false</c> otherwise.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        bool GetBool(string key, bool defaultValue);

        /// <summary>
        /// Sets a DateTime value
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        void SetDateTime(string key, DateTime value);

        /// <summary>
        /// Gets a DateTime value
        /// </summary>
        /// <returns>The date time.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        DateTime GetDateTime(string key, DateTime defaultValue);

        /// <summary>
        /// Sets a int value
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        void SetInt(string key, int value);

        /// <summary>
        /// Gets a int value
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        int GetInt(string key, int defaultValue);

        /// <summary>
        /// Sets a string value
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        void SetString(string key, string value);

        /// <summary>
        /// Gets a string value
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        string GetString(string key, string defaultValue);
    }
}
