/// <summary>
/// The level packs: the twelve of GPGSIds' pack mastery achievements, in zodiac order from aries.
/// </summary>
public class PackageSceneHandler
{
	public static int selectPackageIdx = 0;

	public static string[] packNames = { "aries", "taurus", "gemini", "cancer", "leo", "virgo", "libra", "scorpius", "sagittarius", "capricornus", "aquarius", "pisces" };
}
