// Stand-ins for the ad service's classes. Ads are a service that is not rebuilt here: nothing is
// shown, and each call prints one line.
using System;

/// <summary>
/// The banner controller that the level starts with.
/// </summary>
public class AdsController
{
    public static AdsController instance = new AdsController();

    public void ShowBannerTC()
    {
        Console.WriteLine("ads banner shown");
    }
}

/// <summary>
/// The banner and interstitial calls of the menu and the result screens.
/// </summary>
public class AdmobScript
{
    public static AdmobScript instance = new AdmobScript();

    public void HideBannerView()
    {
        Console.WriteLine("ads banner hidden");
    }

    public void ShowInterstital()
    {
        Console.WriteLine("ads interstitial shown");
    }
}
