/*
 * Stores values in PlayerPrefs together with an MD5 check string kept under key + "_hash", so a
 * read can tell when a value was changed outside these methods. The check is computed from
 * secretKey, the key and the value's text, so changing the value or moving it to another key
 * without its matching check fails. Each Read returns defaultValue when the key is absent,
 * failedValue when the check does not match, and otherwise the stored value. Delete removes both
 * entries.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePrefs
{
    /// <summary>
    /// Must be set before any save or read and stay the same between them, since every check string
    /// depends on it.
    /// </summary>
    public static string secretKey { get; set; }

    private static bool CheckHash(string key, string valueHash)
    {
        // A missing check entry reads as the empty string, which never equals a computed hex hash.
        string storedHash = PlayerPrefs.GetString(key + "_hash", string.Empty);
        if (valueHash == storedHash)
        {
            return true;
        }
        else
        {
            Debug.LogWarning("Invalid hash found for key " + key);
        }

        return false;
    }

    public static string GetHash(string hashString)
    {
        // For SaveInt("coins", 5), the hashed text is secretKey followed by "_coins_5".
        return Utils.MD5(string.Format("{0}_{1}", secretKey, hashString));
    }

    #region Writing
    public static void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.SetString(key + "_hash", GetHash(string.Format(
            "{0}_{1}", key , value)));
    }

    public static void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.SetString(key + "_hash", GetHash(string.Format(
            "{0}_{1}", key , value)));
    }

    public static void SaveFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        // The "R" format keeps every digit of the float, so the text rebuilt in ReadFloat matches
        // the text hashed here.
        PlayerPrefs.SetString(key + "_hash", GetHash(string.Format(
            "{0}_{1:R}", key , value)));
    }

    public static void SaveDateTime(string key, DateTime value)
    {
        // DateTime and bool values are stored as text, and the Read methods parse that text back.
        PlayerPrefs.SetString(key, value.ToString());
        PlayerPrefs.SetString(key + "_hash", GetHash(string.Format(
            "{0}_{1}", key , value.ToString())));
    }

    public static void SaveBool(string key, bool value)
    {
        PlayerPrefs.SetString(key, value.ToString());
        PlayerPrefs.SetString(key + "_hash", GetHash(string.Format(
            "{0}_{1}", key , value.ToString())));
    }
    #endregion

    #region Reading
    public static int ReadInt(string key, int defaultValue = 0, int failedValue = 0)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        int storedValue = PlayerPrefs.GetInt(key);
        // The text rebuilt here must match what the Save method hashed, or valid data reads as
        // failedValue.
        if (CheckHash(key, GetHash(key + "_" + storedValue)))
        {
            return storedValue;
        }

        return failedValue;
    }

    public static string ReadString(string key, string defaultValue = "", string failedValue = "")
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        string storedValue = PlayerPrefs.GetString(key);
        if (CheckHash(key, GetHash(key + "_" + storedValue)))
        {
            return storedValue;
        }

        return failedValue;
    }

    public static float ReadFloat(string key, float defaultValue = 0f, float failedValue = 0f)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        float storedValue = PlayerPrefs.GetFloat(key);
        if (CheckHash(key, GetHash(string.Format(
            "{0}_{1:R}", key , storedValue))))
        {
            return storedValue;
        }

        return failedValue;
    }

    public static DateTime ReadDateTime(string key, DateTime defaultValue = new DateTime(),
        DateTime failedValue = new DateTime())
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        string storedValue = PlayerPrefs.GetString(key);
        if (CheckHash(key, GetHash(key + "_" + storedValue)))
        {
            DateTime storedDateTime;
            // When parsing fails, TryParse leaves DateTime's default value, and that value is
            // returned.
            DateTime.TryParse(storedValue, out storedDateTime);
            return storedDateTime;
        }

        return failedValue;
    }

    public static bool ReadBool(string key, bool defaultValue = false, bool failedValue = false)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;

        string storedValue = PlayerPrefs.GetString(key);
        if (CheckHash(key, GetHash(key + "_" + storedValue)))
        {
            bool storedBool;
            // Likewise, text that does not parse as a bool yields false.
            bool.TryParse(storedValue, out storedBool);
            return storedBool;
        }

        return failedValue;
    }
    #endregion

    #region Deleting
    public static void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + "_hash");
    }
    #endregion
}
