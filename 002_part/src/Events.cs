using System;

/// <summary>
/// The world's events. Each member raises a static event of its own with its arguments.
/// </summary>
public static class WorldEvents
{
	public static event Action OnSaveToDiskError;
	public static void SaveToDiskError() { OnSaveToDiskError?.Invoke(); }
}
