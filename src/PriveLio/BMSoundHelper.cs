using UnityEngine;

namespace PriveLio
{
	public static class BMSoundHelper
	{
		/// <summary>
		/// Loops the Resources clip on Director.audioSource, made on first use, from start seconds;
		/// nothing plays while Bgm is off.
		/// </summary>
		public static void PlayBGM(string name, float start)
		{
			if (!Director.Bgm)
				return;
			if (Director.audioSource == null)
				Director.audioSource = new GameObject("BGM").AddComponent<AudioSource>();
			var source = Director.audioSource;
			source.clip = Resources.Load(name) as AudioClip;
			source.loop = true;
			source.time = start;
			source.Play();
		}
	}
}
