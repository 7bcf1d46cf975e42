using UnityEngine;

/// <summary>
/// The one gate to PlayerPrefs: string entries, and int tables kept as comma-separated text.
/// </summary>
public class UserPrefsManager {
	
	public static string GetStringEntry (string theKey, string theDefault) {
		return PlayerPrefs.GetString(theKey, theDefault);
	}
	
	/// <summary>
	/// The table stored under the key, or null when none is.
	/// </summary>
	public static int[] GetIntTable (string theKey) {
		if (!PlayerPrefs.HasKey(theKey))
			return null;
		return System.Array.ConvertAll(
			PlayerPrefs.GetString(theKey, "").Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries),
			int.Parse);
	}
	
	/// <summary>
	/// Saved at once, so the table survives a restart.
	/// </summary>
	public static void SetIntTable (string theKey, int[] theTable) {
		PlayerPrefs.SetString(theKey, string.Join(",", theTable));
		PlayerPrefs.Save();
	}
}
