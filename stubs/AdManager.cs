// Stand-in for the ad service, which is not rebuilt: each call only logs the ad that would show.
using UnityEngine;

public class AdManager
{
    public static readonly AdManager Instance = new AdManager();

    public void ShowBanner()
    {
        Debug.Log("Ad: a banner would show");
    }

    public void ShowVideo()
    {
        Debug.Log("Ad: a video ad would show");
    }
}
