using UnityEngine;
using PriveLio.Promotion;

namespace PriveLio
{
	/// <summary>
	/// Keeps the default banner: created, loaded and shown at start, and loaded again on resume
	/// when it is not loaded.
	/// </summary>
	public class ResumeAdManager : MonoBehaviour
	{
		Banner banner;

		public static void Initialize(GameObject host, string bannerID)
		{
			var manager = host.AddComponent<ResumeAdManager>();
			var banner = Banner.Create("admob", bannerID);
			manager.banner = banner;
			banner.SetAsDefault();
			banner.Initialize();
			banner.Load((loaded) =>
			{
				if (loaded)
					banner.Show();
			});
		}

		void OnApplicationPause(bool paused)
		{
			if (!paused && !banner.IsLoaded)
				banner.Load(null);
		}
	}
}
