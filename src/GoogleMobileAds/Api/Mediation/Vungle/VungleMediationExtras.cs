/*
 * Two Vungle extras types that differ only in the Android builder class name each returns, one for
 * interstitial ads and one for rewarded video. All other behaviour comes from the
 * VungleMediationExtras base class.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : VungleMediationExtras
    {
        public VungleInterstitialMediationExtras()
        {
            
        }
        public override string AndroidMediationExtraBuilderClassName
        {
            get
            {
                return "com.google.unity.mediation.vungle.VungleUnityInterstitialExtrasBuilder";
            }
        }
    }

    public class VungleRewardedVideoMediationExtras : VungleMediationExtras
    {
        public VungleRewardedVideoMediationExtras()
        {
            
        }

        public override string AndroidMediationExtraBuilderClassName
        {
            get
            {
                return "com.google.unity.mediation.vungle.VungleUnityRewardedVideoExtrasBuilder";
            }
        }
    }
}
