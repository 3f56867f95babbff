// Stand-in for UnityEngine.GUI (Unity engine): IMGUI has no input here, so a button is clicked when the driver names its label.
namespace UnityEngine {
	public class GUI {
		public static string clickedLabel;   // set by the driver: the label of the button the player clicks

		public static bool Button(Rect position, string text) {
			if(clickedLabel == null || clickedLabel != text) return false;
			clickedLabel = null;
			return true;
		}
	}
}
