/*
 * Scroll orientation values, and a serializable example item holding only a name.
 */
using UnityEngine;


namespace ReuseScroller {
	public enum Direction
	{
		Vertical   = 0
		, Horizontal = 1
	}

	[System.Serializable]
	public struct ExampleItem {
		public string name;
	}
}
