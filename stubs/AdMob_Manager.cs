// Stand-in for the AdMob ad service: a banner that stays up until the game removes it.
using UnityEngine;

public class AdMob_Manager : MonoBehaviour
{
    public static AdMob_Manager Instance;
    bool bannerUp = true;

    void Awake()
    {
        Instance = this;
    }

    public void AdMob_Banner_Destory() => bannerUp = false;

    internal override string Describe() => bannerUp ? "ad banner up" : "no ad banner";
}
