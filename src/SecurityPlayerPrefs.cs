using System;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with the values encrypted, so that they are not kept in plain.
/// </summary>
public static class SecurityPlayerPrefs
{
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(key, Convert.ToBase64String(Encrypt.EncryptByteArray(Encoding.UTF8.GetBytes(value.ToString()))));
    }
}
