using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Item counts such as "coin", kept in PlayerPrefs.
	/// </summary>
	public static class Wallet
	{
		const string KEY_PREFIX = "wallet_";

		public static void Gain(string item, int count)
		{
			PlayerPrefs.SetInt(KEY_PREFIX + item, GetItemCount(item) + count);
			PlayerPrefs.Save();
		}

		public static int GetItemCount(string item)
		{
			return PlayerPrefs.GetInt(KEY_PREFIX + item, 0);
		}
	}
}
