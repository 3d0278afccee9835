// Stand-in for Unity's UI components (Text, Image, Slider, Button): they keep their values; nothing is
// drawn.
using System;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Math.Clamp(value, 0f, 1f); }
		}
	}

	public class Slider : Behaviour
	{
		/// <summary>
		/// Changing minValue or maxValue leaves value unclamped here; Unity's Slider clamps it
		/// again.
		/// </summary>
		public float minValue;
		public float maxValue = 1f;
		float current;

		public float value
		{
			get { return current; }
			set { current = Math.Clamp(value, minValue, maxValue); }
		}
	}

	public class Button : Behaviour
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			Action calls;

			public void AddListener(Action call)
			{
				calls += call;
			}

			public void Invoke()
			{
				calls?.Invoke();
			}
		}
	}
}
