// Stand-in for CnControls, the on-screen buttons: a button is down in the frame that the example
// presses it for.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
	public static class CnInputManager
	{
		static Dictionary<string, int> pressed = new Dictionary<string, int>();

		// The stand-in's own extra: the example and the tests press a button for the next frame.
		public static void Press(string buttonName)
		{
			pressed[buttonName] = Time.frameCount + 1;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return pressed.TryGetValue(buttonName, out int frame) && frame == Time.frameCount;
		}
	}
}
