// Stand-in for the store's billing plugin: the player has paid nothing. Only a test sets IsRich.
namespace PriveLio.Store
{
	public static class UncleBill
	{
		public static bool IsRich { get; set; }
	}
}
