/// <summary>
/// Attribute that takes a System.Type argument; the constructor discards it and the class holds no
/// state.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
	public MonoPInvokeCallbackAttribute(System.Type type)
	{
	}
}
