// Stand-ins for the outside services: the rewarded-video SDK (CytarenSdk), the ad service
// (AdManager), billing (IAPManager, which answers unpaid) and remote config (FirebaseHelper, read
// from remote-config.txt in the persistent folder). None of them reaches a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using UnityEngine;

public static class CytarenSdk
{
    /// <summary>The video "plays" (a log line) and finishes at once.</summary>
    public static void PlayVideo(Action onFinished)
    {
        Debug.Log("[video] rewarded video played");
        onFinished?.Invoke();
    }
}

public enum AdFlow { Change, BuySlime }

public class AdManager
{
    public static readonly AdManager Instance = new AdManager();

    public bool IsAvailable(AdFlow flow) => true;

    public bool ShowIfAvailable(AdFlow flow, Action onClosed, Action onFailed, Action onShown)
    {
        Debug.Log("[ad] " + flow);
        onShown?.Invoke();
        onClosed?.Invoke();
        return true;
    }
}

/// <summary>Billing stand-in: there is no store here, so nothing is bought or ready.</summary>
public class IAPManager
{
    public static readonly IAPManager Instance = new IAPManager();

    public bool NoAds { get; set; }

    public bool Ready { get; set; }
}

public static class FirebaseHelper
{
    public static Action RemoteConfigUpdateAction;
    static Dictionary<string, string> values = new Dictionary<string, string>();

    internal static void Reset()
    {
        values = new Dictionary<string, string>();
        RemoteConfigUpdateAction = null;
    }

    internal static Dictionary<string, string> ReadFile()
    {
        var result = new Dictionary<string, string>();
        var path = Path.Combine(Application.persistentDataPath, "remote-config.txt");
        if (File.Exists(path))
            foreach (var line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    result[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        return result;
    }

    /// <summary>Reads remote-config.txt, then tells the listeners.</summary>
    public static void Fetch()
    {
        values = ReadFile();
        RemoteConfigUpdateAction?.Invoke();
    }

    public static bool GetBool(string key, bool defaultValue) =>
        values.TryGetValue(key, out var v) ? v == "1" || v.ToLowerInvariant() == "true" : defaultValue;

    public static int GetInt(string key, int defaultValue) =>
        values.TryGetValue(key, out var v) && int.TryParse(v, out int n) ? n : defaultValue;

    public static float GetFloat(string key, float defaultValue) =>
        values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
}
