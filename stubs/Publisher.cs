// Stand-ins for the publisher's SDK: ad settings and ads (GBNHZinit, GBNHZshow), analytics
// (LANRIDORFlurry), cloud save (LANRIDORCloud), CoolTool and GURLs.ShowHide. No ad, analytics or
// cloud service is reached; each call that asks something of one is logged with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public static class GBNHZinit
{
    public static bool adsEnabled = true;
    public static readonly Dictionary<string, float> rates = new Dictionary<string, float> { { "reward1", 1 } };
    public static readonly Dictionary<string, float> delays = new Dictionary<string, float> { { "reward1", 100 } };
    public static readonly HashSet<string> whitelist = new HashSet<string>();

    public static bool IsAdsEnabled() { return adsEnabled; }
    public static bool IsWhitelistReward(string name) { return whitelist.Contains(name); }
    public static float GetRate(string name) { return rates.TryGetValue(name, out float v) ? v : 0; }
    /// <summary>The coins that a watched ad of this name gives.</summary>
    public static float GetDelay(string name) { return delays.TryGetValue(name, out float v) ? v : 0; }
}

public class GBNHZshow
{
    public static readonly GBNHZshow Instance = new GBNHZshow();
    public bool gameSceneFlag;

    public void Show(string place) { Debug.Log("Ad shown: " + place); }
    public void SetGameSceneFlag(bool flag) { gameSceneFlag = flag; }
}

public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventStr(string name) { Debug.Log("Event: " + name); }
    public void pSetEventKeyVal(string key, string value) { Debug.Log("Event: " + key + " = " + value); }
    public void pSetEventNameKeyVal(string name, string key, string value) { Debug.Log("Event: " + name + ": " + key + " = " + value); }
}

public static class LANRIDORCloud
{
    public static void Uninit() { Debug.Log("Cloud save closed"); }
}

public class CoolTool : MonoBehaviour
{
    public static bool Ads = false;
}

namespace GURLs
{
    public class ShowHide : MonoBehaviour
    {
        public GameObject[] menu;
    }
}
