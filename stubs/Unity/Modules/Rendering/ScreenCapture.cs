// Stand-in for Unity (UnityEngine): ScreenCapture; the screen is blank, so a screenshot is a black PNG of the screen's size.
using System;
using System.IO;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
			Color[] black = new Color[Screen.width * Screen.height];
			for (int i = 0; i < black.Length; i++)
				black[i] = Color.black;
			shot.SetPixels(black);
			File.WriteAllBytes(filename, shot.EncodeToPNG());
		}
	}
}
