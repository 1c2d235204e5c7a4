/// <summary>
/// Build-time settings. Keys and bundle ids are placeholders: no real key ships here.
/// </summary>
public static class BuildSettings
{
	/// <summary>Where IAPHelper posts its requests; runs and tests point it at their own server.</summary>
	public static string IAPHost = "game.example:8081/client";
}
