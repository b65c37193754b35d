// The registry helper of the POS-client framework (not shipped), used by the upgrade tool (010) and the WCT3 store
// helper (008): values read and written by their full key path, e.g. "HKEY_LOCAL_MACHINE\\SOFTWARE\\...".
using Microsoft.Win32;

public static class SIRegHelper
{
    /// <summary>The value of valueName under the key, or defaultValue when the key or value is absent.</summary>
    public static string GetRegistryKey(string fullKeyPath, string valueName, string defaultValue)
    {
        try
        {
            object value = Registry.GetValue(fullKeyPath, valueName, defaultValue);
            return value == null ? defaultValue : value.ToString();
        }
        catch (System.Exception)
        {
            return defaultValue;
        }
    }

    /// <summary>Writes valueName under the key (created if missing); false when it can't be written.</summary>
    public static bool SetRegistryKey(string fullKeyPath, string valueName, string value)
    {
        try
        {
            Registry.SetValue(fullKeyPath, valueName, value);
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }
}
