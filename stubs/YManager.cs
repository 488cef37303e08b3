// Stand-in for the ad SDK (YManager): it prints the ad it would show; a reward ad counts as watched
// and calls the named method of the given object back at once, with true first in the data.
using UnityEngine;

public static class YManager
{
    public static void InterstitialShow() { Debug.Log("ad interstitial"); }

    public static void BannerShow() { Debug.Log("ad banner shown"); }

    public static void BannerHide() { Debug.Log("ad banner hidden"); }

    public static void RewardShow(GameObject _receiver, string _method, params object[] _data)
    {
        Debug.Log("ad reward " + string.Join(" ", _data));
        object[] result = new object[_data.Length + 1];
        result[0] = true;
        _data.CopyTo(result, 1);
        _receiver.SendMessage(_method, result);
    }
}
