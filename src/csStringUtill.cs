using UnityEngine;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// String and id helpers: the user id sent to the server, the device key, the game and user data
/// versions, and unescaping of \uXXXX text from server replies.
/// </summary>
public static class csStringUtill
{
    /// <summary>
    /// Vietnam build flag: English as the default language and a different review popup.
    /// </summary>
    public static bool mVietnam = false;

    public const string CURRENT_GAME_VERSION = "1.0.0";

    /// <summary>
    /// The user id ("user code"), made on first use and kept in the saved state from then on.
    /// </summary>
    public static string GetUniqueKeyCloud()
    {
        string key = csPlayerSecure.GetInstance().GetString("UniqueKeyCloud");
        if (key == string.Empty)
        {
            key = Guid.NewGuid().ToString("N");
            csPlayerSecure.GetInstance().SetString("UniqueKeyCloud", key);
        }

        return key;
    }

    /// <summary>
    /// A key of this device (machine), the same on every call.
    /// </summary>
    public static string GetUniqueKey()
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
    }

    /// <summary>
    /// Version of the saved user data: the time of the last save (yyyyMMddHHmmss), "0" before the
    /// first save.
    /// </summary>
    public static string GetCurrentUserDataVersion()
    {
        string version = csPlayerSecure.GetInstance().GetString("UserDataVersion");
        if (version == string.Empty)
            version = "0";

        return version;
    }

    /// <summary>
    /// Turns "\uXXXX" escapes into their characters.
    /// </summary>
    public static string DecodeEncodedNonAsciiCharacters(string _value)
    {
        return Regex.Replace(_value, @"\\u(?<Value>[a-fA-F0-9]{4})", m =>
        {
            return ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
        });
    }
}
