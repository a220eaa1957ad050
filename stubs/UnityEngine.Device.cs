// Stand-in for Unity's device and rendering classes: Screen, Application, SystemLanguage, Camera,
// SpriteRenderer, Sprite, TextMesh, ParticleSystem, Texture2D and AndroidJavaClass. Nothing is drawn;
// the values are kept so that the game's code can read them back.
using System.Globalization;

namespace UnityEngine
{
	// A phone screen in portrait by default; a host or test may set another device.
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static bool fullScreen { get; set; }

		static Screen()
		{
			Reset();
		}

		internal static void Reset()
		{
			width = 1080;
			height = 1920;
			dpi = 420;
			fullScreen = true;
		}
	}

	public enum SystemLanguage
	{
		English = 10,
		Korean = 23,
		Unknown = 42,
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		// Taken from the process's UI culture.
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	public class Camera : Component
	{
	}

	public class Sprite : Object
	{
	}

	public class Texture2D : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	// Calls into Java are written to the log.
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}
}
