// Stand-in for the Unity engine: the UI components and events that the game's panels use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private readonly List<Action> itsListeners = new List<Action>();
		public void AddListener(Action call) { itsListeners.Add(call); }
		public void Invoke() { foreach (var theCall in itsListeners.ToArray()) { theCall(); } }
	}

	public class UnityEvent<T0>
	{
		private readonly List<Action<T0>> itsListeners = new List<Action<T0>>();
		public void AddListener(Action<T0> call) { itsListeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (var theCall in itsListeners.ToArray()) { theCall(arg0); } }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Text : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		/// <summary>
		/// Only stored in this stub; in Unity a selectable that is not interactable also ignores
		/// clicks and switches to its disabled look.
		/// </summary>
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		private bool itsIsOn;
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		// A change sends onValueChanged.
		public bool isOn
		{
			get { return itsIsOn; }
			set
			{
				if (value != itsIsOn)
				{
					itsIsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public void SetIsOnWithoutNotify(bool value) { itsIsOn = value; }
	}

	public class Slider : Selectable
	{
		private float itsValue;
		/// <summary>
		/// Changing a bound here does not clamp the stored value again, as Unity's slider does.
		/// </summary>
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1.0f;
		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		// Kept within the range; a change sends onValueChanged.
		public float value
		{
			get { return itsValue; }
			set
			{
				float theValue = Math.Clamp(value, minValue, maxValue);
				if (theValue != itsValue)
				{
					itsValue = theValue;
					onValueChanged.Invoke(theValue);
				}
			}
		}

		public void SetValueWithoutNotify(float input) { itsValue = Math.Clamp(input, minValue, maxValue); }
	}
}
