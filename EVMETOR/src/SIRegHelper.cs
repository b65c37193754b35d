using System;
using Microsoft.Win32;

/// <summary>
/// Reads and writes registry values by full key path ("HKEY_LOCAL_MACHINE\\SOFTWARE\\..."), the way the helper's
/// single-instance record and the upgrade tool's install records are kept.
/// </summary>
public static class SIRegHelper
{
    /// <summary>
    /// The value of valueName under the key, or defaultValue when the key, the value or the access is missing.
    /// </summary>
    public static string GetRegistryKey(string fullKeyPath, string valueName, string defaultValue)
    {
        try
        {
            object value = Registry.GetValue(fullKeyPath, valueName, defaultValue);
            return value == null ? defaultValue : value.ToString();
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// Writes the value, creating the key; false when the registry refuses it.
    /// </summary>
    public static bool SetRegistryKey(string fullKeyPath, string valueName, string value)
    {
        try
        {
            Registry.SetValue(fullKeyPath, valueName, value);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
