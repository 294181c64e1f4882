/*
 * Wraps Unity PlayerPrefs behind static calls that put GameSettings.prefsHeader in front of the
 * key, so the game's values live under one prefix. The Cloud getters and the restore helpers
 * instead read the bare key, and the restore helpers copy that bare value into the prefixed slot.
 * Most calls also record the bare key name in a static list.
 */
using UnityEngine;

public class GamePrefs 
{
    /// <summary>
    /// Bare key names, without the header, added at most once each by StoreKey; the list lives only
    /// for the process, and DeleteAll leaves it unchanged.
    /// </summary>
    static System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();

    public static void SetInt(string key, int aValue) 
    {
        StoreKey(key);
        PlayerPrefs.SetInt(GameSettings.prefsHeader + key, aValue);
    }

    /// <summary>
    /// Reads the prefixed key without recording it; a missing key yields 0.
    /// </summary>
    public static int GetBestInt(string key) 
    {
        return PlayerPrefs.GetInt(GameSettings.prefsHeader + key);
    }

    public static float GetBestFloat(string key) 
    {
        return PlayerPrefs.GetFloat(GameSettings.prefsHeader + key);
    }

    public static int GetCloudInt(string key, int defaultValue) 
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetString(string key, string aValue) 
    {
        StoreKey(key);
        PlayerPrefs.SetString(GameSettings.prefsHeader + key, aValue);
    }

    public static string GetCloudString(string key, string defaultValue)
    {
        StoreKey(key);
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetFloat(string key, float aValue) 
    {
        StoreKey(key);
        PlayerPrefs.SetFloat(GameSettings.prefsHeader + key, aValue);
    }

    public static float GetCloudFloat(string key, float defaultValue)
    {
        StoreKey(key);
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
    
    /// <summary>
    /// With no default, PlayerPrefs returns 0 for a missing key, which callers such as the mute
    /// flags read as off.
    /// </summary>
    public static int GetInt(string key) 
    {
        StoreKey(key);
        return PlayerPrefs.GetInt(GameSettings.prefsHeader + key);
    }
    
    public static int GetInt(string key, int defaultValue) 
    {
        StoreKey(key);
        return PlayerPrefs.GetInt(GameSettings.prefsHeader + key, defaultValue);
    }
    
    public static string GetString(string key) 
    {
        StoreKey(key);        
        return PlayerPrefs.GetString(GameSettings.prefsHeader + key);
    }
    
    /// <summary>
    /// Unlike the other prefixed getters, this overload does not record the key.
    /// </summary>
    public static string GetString(string key, string defaultValue) 
    {
        return PlayerPrefs.GetString(GameSettings.prefsHeader + key, defaultValue);
    }
    
    public static float GetFloat(string key) 
    {
        StoreKey(key);
        return PlayerPrefs.GetFloat(GameSettings.prefsHeader + key);
    }
    
    public static float GetFloat(string key, float defaultValue) 
    {
        StoreKey(key);
        return PlayerPrefs.GetFloat(GameSettings.prefsHeader + key, defaultValue);
    }
    
    public static bool HasKey(string key) 
    {
        StoreKey(key);
        return PlayerPrefs.HasKey (GameSettings.prefsHeader + key);
    }

    static void StoreKey(string key) 
    {
        // Contains is a linear scan, so each call costs time in proportion to the number of
        // distinct keys seen.
        if(keys.Contains(key) == false)
            keys.Add(key);
    }
    
    /// <summary>
    /// Clears every PlayerPrefs entry, prefixed or not, including the bare-key cloud values.
    /// </summary>
    public static void DeleteAll() 
    {
        PlayerPrefs.DeleteAll ();
    }

    static void RestoreIntFromCloud(string key) 
    {
        // Copies the unprefixed value into the prefixed key, storing 0 when the unprefixed key is
        // missing.
        PlayerPrefs.SetInt (GameSettings.prefsHeader + key, GetCloudInt (key, 0));
    }

    static void RestoreStringFromCloud(string key) 
    {
        PlayerPrefs.SetString (GameSettings.prefsHeader + key, GetCloudString (key, string.Empty));
    }
}
