// Stand-in for the interstitial ad plug-in (an ad service): prints that an interstitial was shown.
using System;

public class AdsPlugin {
	public static readonly AdsPlugin Instance = new AdsPlugin();
	public void ShowInterstitial(){ Console.WriteLine("interstitial shown"); }
}
