/*
 * Stores ints, floats, bools and strings in PlayerPrefs as TEA-encrypted text under the static key
 * that InitSaves sets, and reads them back. Every setter encrypts the value's text form and saves
 * PlayerPrefs at once. Every getter returns the default when the key is absent, and otherwise
 * decrypts and parses the stored text. InitSaves has to run before any getter or setter. MD5 hex
 * helpers and JSON save and load are also offered, encrypted in PlayerPrefs or as plain text in a
 * file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class DataStorage  {

	/// <summary>
	/// Stays null until InitSaves runs; with a null key TEA logs an error and returns an empty
	/// string, so GetInt, GetFloat and GetBool then throw FormatException.
	/// </summary>
	static string _key = null;

    public static int GetInt(string key, int defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
			// The default is used only when the key is missing; a stored value that does not
			// decrypt to a valid integer throws FormatException instead.
			return int.Parse(Decrypt(PlayerPrefs.GetString(key)));
        }
        else
        {
            return defaultValue;
        }
    }

    public static float GetFloat(string key, float defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
			return float.Parse(Decrypt(PlayerPrefs.GetString(key)));
        }
        else
        {
            return defaultValue;
        }
    }

    public static string GetString(string key, string defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
			return Decrypt(PlayerPrefs.GetString(key));
        }
        else
        {
            return defaultValue;
        }
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
			return bool.Parse(Decrypt(PlayerPrefs.GetString(key)));
        }
        else
        {
            return defaultValue;
        }
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetString(key, Encrypt(value.ToString()));
        PlayerPrefs.Save();
    }

    public static void SetString(string key, string value)
    {
		Debug.Log("Encrypt(value) " + Encrypt(value));
        PlayerPrefs.SetString(key, Encrypt(value) );
        PlayerPrefs.Save();
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, Encrypt(value.ToString()));
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
		PlayerPrefs.SetString(key, Encrypt(value.ToString()));
        PlayerPrefs.Save();
    }

    public static string Encrypt(string data)
    {
        TEA TEAEngine = new TEA();
        string _encryptedData = TEAEngine.Encrypt(data,_key);
        return _encryptedData;
    }

    public static string Decrypt(string data)
    {
        TEA TEAEngine = new TEA();
        string _decryptedData = TEAEngine.Decrypt(data,_key);
		return _decryptedData;
    }

	public static void InitSaves()
	{
		_key = "test";
	}

    /// <summary>
    /// Produces 32 lowercase hex digits, two for each of the 16 digest bytes of the UTF-8 input.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        using (MD5 md5Hash = MD5.Create())
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
    public static bool VerifyMd5Hash(string input, string hash)
    {
        string hashOfInput = GetMd5Hash(input);
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;
        // The comparison is ordinal and ignores case, so an uppercase hash string also matches.
        if (0 == comparer.Compare(hashOfInput, hash))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void saveJsonObject(string key, object obj)
    {
		
		Debug.Log(MiniJSON.jsonEncode( obj));
		SetString(key,MiniJSON.jsonEncode( obj));
    }
    /// <summary>
    /// A missing key makes this decode an empty string; the cast throws InvalidCastException if the
    /// decoded object is not a T.
    /// </summary>
    public static T loadJsonObject<T>(string key) where T : class, new()
    {
		Debug.Log(MiniJSON.jsonDecode( GetString(key, string.Empty)));
        return (T)MiniJSON.jsonDecode(GetString(key, string.Empty));
    }

    public static void saveJsonObjectToFile(string path, object obj)
    {
		
		Debug.Log(MiniJSON.jsonEncode( obj));
		// The JSON is written without encryption, unlike saveJsonObject.
		File.WriteAllText(path, MiniJSON.jsonEncode(obj));
    }
    public static T loadJsonObjectFromFile<T>(string path) where T : class, new()
    {
		return (T)MiniJSON.jsonDecode(File.ReadAllText(path));
    }
}
