public enum TargetMarket { GOOGLE, AMAZON, IOS }

/// <summary>
/// Build-time settings. Keys and bundle ids are placeholders: no real key ships here.
/// </summary>
public static class BuildSettings
{
	/// <summary>
	/// The store this build is for; each store has its own bundle id below.
	/// </summary>
	public static TargetMarket Market = TargetMarket.GOOGLE;
	public static bool isDebug = false;
	public static string AppodealAppKey = "appodeal-app-key";
	public static string publicKeyGoogle = "";
	public static string bundleGoogle = "com.example.survival";
	public static string bundleAmazon = "com.example.survival";
	public static string bundleIOS = "com.example.survival";

	/// <summary>Where IAPHelper posts its requests; runs and tests point it at their own server.</summary>
	public static string IAPHost = "game.example:8081/client";
}
