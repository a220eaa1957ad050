/*
 * Holds one flag, IsAdTest, which always returns false.
 */
namespace PriveLio
{
	public static class Profile
	{
		public static bool IsAdTest { get { return false; } }
	}
}
