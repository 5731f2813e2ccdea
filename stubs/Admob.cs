// Stand-in for the Admob interstitial ad plug-in; the ad service is not rebuilt here. An ad loads on
// Start; showing one prints a line saying so and leaves it unloaded until it is loaded again.
using UnityEngine;

public class AdmobVNTIS_Interstitial : MonoBehaviour
{
	bool loaded;

	protected void Start() { loadInterstitial(); }

	public bool isInterstitialLoaded() { return loaded; }

	public void loadInterstitial() { loaded = true; }

	public void displayInterstitial()
	{
		System.Console.WriteLine("An interstitial ad was shown.");
		loaded = false;
	}
}

public class AdmobMIRETRA_Interstitial : AdmobVNTIS_Interstitial { }
