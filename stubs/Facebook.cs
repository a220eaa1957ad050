// Stand-in for the Facebook SDK: FB.Init and FB.ActivateApp write what they get to the log.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			Debug.Log("FB.Init");
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}
	}
}
