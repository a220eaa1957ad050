/*
 * Logs the consent flag, then passes it unchanged to GDPRAndroid.GDPRAgree for the Android side.
 */
using UnityEngine;


namespace PriveLio.GDPR.Promotion
{
	public static class GDPRAgreeAdvertisement
	{
		public static void GDPRAgree(bool isAgreed)
		{
			Debug.Log("PriveLio.GDPR.Promotion.GDPRAgreeAdvertisement::GDPRAgree : " + isAgreed);
	        GDPRAndroid.GDPRAgree(isAgreed);
		}
	}

}
