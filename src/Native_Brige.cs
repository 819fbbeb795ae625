using System;
using UnityEngine;

/// <summary>
/// The calls that go to the device.
/// </summary>
public static class Native_Brige
{
    // The device's id is made once and kept.
    public static string GetUUID()
    {
        if (!PlayerPrefs.HasKey("UUID"))
        {
            SetUUID(Guid.NewGuid().ToString());
        }
        return PlayerPrefs.GetString("UUID");
    }

    public static void SetUUID(string uuid)
    {
        PlayerPrefs.SetString("UUID", uuid);
    }

    public static void Application_Quit()
    {
        Application.Quit();
    }
}
