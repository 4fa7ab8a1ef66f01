// Stand-in for InControl's InputControl: one button or axis of a pad, with a host-set value committed once per frame.
using System;

namespace InControl
{
	public class InputControl
	{
		const float PressThreshold = 0.5f;
		internal readonly string name;
		float pending, last;

		internal InputControl(string name) { this.name = name; }

		public float Value { get; private set; }
		public bool IsPressed => Math.Abs(Value) >= PressThreshold;
		public bool WasPressed => IsPressed && !(Math.Abs(last) >= PressThreshold);
		public bool WasReleased => !IsPressed && Math.Abs(last) >= PressThreshold;

		// host: sets the raw value (buttons 1 or 0, axes -1..1); it becomes Value at the next InputManager.Update().
		public void SetValue(float value) { pending = value; }

		// Commits the pending value; true when the new value is nonzero and differs from last frame's.
		internal bool Commit()
		{
			last = Value;
			Value = pending;
			return Value != 0 && Value != last;
		}

		internal void Clear() { pending = last = 0; Value = 0; }

		public static implicit operator float(InputControl control) => control == null ? 0f : control.Value;
		public static implicit operator bool(InputControl control) => control != null && control.IsPressed;
	}
}
