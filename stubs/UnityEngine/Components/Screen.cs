// Stand-in for UnityEngine.Screen, Resolution and ScreenCapture (Unity engine): the window size the scripts set and read.
using System.IO;

namespace UnityEngine {
	public struct Resolution {
		public int width, height;
	}

	public class Screen {
		public static int width = 1920, height = 1080;
		public static bool fullScreen = true;

		// the modes the display offers, smallest first as Unity lists them
		public static Resolution[] resolutions = {
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1600, height = 900 },
			new Resolution { width = 1920, height = 1080 },
		};

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}
	}

	public class ScreenCapture {
		// the stand-in draws no pixels: the file is a blank image of the screen's size (PPM bytes, see Texture2D.EncodeToJPG)
		public static void CaptureScreenshot(string filename) {
			var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false).EncodeToJPG());
		}
	}
}
