/*
 * Forwards a GDPR consent flag to the Java class com.privelio.ads.UnityAdsGDPR through Unity's
 * Android bridge. The Java class handle is created on the first call and cached in a static field,
 * so later calls reuse it. Only the Unity Ads handle is ever assigned here.
 */
using UnityEngine;
using JsonFx.Json;

namespace PriveLio.GDPR.Promotion
{
    public static class GDPRAndroid
    {
        private static AndroidJavaClass applovinInstance = null;

        private static AndroidJavaClass unityAdsInstance = null;
        private static AndroidJavaClass adColonyInstance = null;




        public static void GDPRAgree(bool isAgreed)
        {

            // The handle is built on first use and kept for the lifetime of the static class.
            if (unityAdsInstance == null)
            {
                Debug.Log("GDPR.Promotions :: Create unityAds Instance");
                unityAdsInstance = new AndroidJavaClass("com.privelio.ads.UnityAdsGDPR");

            }
            // Calls the Java static method GDPRAgree with the boolean as its single argument.
            unityAdsInstance.CallStatic("GDPRAgree" ,isAgreed);
        }
    }
}
