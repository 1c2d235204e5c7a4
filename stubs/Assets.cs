// Stand-ins for two store assets: PlayerPrefsX (a community script of extra PlayerPrefs types) and
// TOD_Weather (the weather component of a sky asset).
using UnityEngine;

public static class PlayerPrefsX
{
	public static long GetLong(string key, long defaultValue)
	{
		if (PlayerPrefs.GetInt(key + "_set", 0) == 0)
			return defaultValue;
		return ((long)PlayerPrefs.GetInt(key + "_high", 0) << 32) | (uint)PlayerPrefs.GetInt(key + "_low", 0);
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetInt(key + "_high", (int)(value >> 32));
		PlayerPrefs.SetInt(key + "_low", (int)value);
		PlayerPrefs.SetInt(key + "_set", 1);
	}

	public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
	public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		int length = PlayerPrefs.GetInt(key + "_length", -1);
		int[] array = new int[length < 0 ? defaultSize : length];
		for (int i = 0; i < array.Length; i++)
			array[i] = length < 0 ? defaultValue : PlayerPrefs.GetInt(key + "_" + i, 0);
		return array;
	}

	public static bool SetIntArray(string key, int[] array)
	{
		PlayerPrefs.SetInt(key + "_length", array.Length);
		for (int i = 0; i < array.Length; i++)
			PlayerPrefs.SetInt(key + "_" + i, array[i]);
		return true;
	}
}

public class TOD_Weather : MonoBehaviour
{
	public int Weather;
}
