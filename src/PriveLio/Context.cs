using PriveLio.Promotion;

namespace PriveLio
{
	/// <summary>
	/// The app-wide services: the ad manager, the platform made by Platform.Init and the social
	/// platform that registers itself in its Awake.
	/// </summary>
	public static class Context
	{
		public static AdManagerV3 AdManager = new AdManagerV3();
		public static BMPlatform BMPlatform;
		public static SocialPlatformContext SocialPlatformBase;
	}
}
