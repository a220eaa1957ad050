// Stand-in for the native terms dialog plugin: ShowTerms logs the dialog and the player agrees in
// it; the agreement is kept in PlayerPrefs.
using UnityEngine;

public static class BMTerms
{
	const string AGREE_KEY = "BMTerms.agree";

	public static bool IsTermsAgree()
	{
		return PlayerPrefs.GetInt(AGREE_KEY, 0) == 1;
	}

	public static void ShowTerms()
	{
		Debug.Log("BMTerms.ShowTerms");
		PlayerPrefs.SetInt(AGREE_KEY, 1);
		PlayerPrefs.Save();
	}
}
