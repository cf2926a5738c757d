// Stand-in for Unity (UnityEngine): Screen, Resolution, Cursor and QualitySettings, values the start or a test sets (desktop defaults).

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;

		public static int height { get; set; } = 1080;

		public static bool fullScreen { get; set; } = true;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// The monitor's resolution.
		public static Resolution currentResolution { get; } = Make(1920, 1080, 60);

		// The resolutions the monitor offers, smallest first.
		public static Resolution[] resolutions { get; } = new Resolution[] {
			Make(1280, 720, 60), Make(1366, 768, 60), Make(1600, 900, 60), Make(1920, 1080, 60)
		};

		static Resolution Make(int w, int h, int hz)
		{
			Resolution r = new Resolution();
			r.width = w;
			r.height = h;
			r.refreshRate = hz;
			return r;
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			SetResolution(width, height, fullscreen, 0);
		}

		/// <summary>
		/// Applies the size at once and ignores preferredRefreshRate; Unity applies the switch at
		/// the end of the frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public enum CursorMode
	{
		ForceSoftware = 1
	}

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }

		public static bool visible { get; set; } = true;

		/// <summary>
		/// Does nothing here; Unity changes the cursor image.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
