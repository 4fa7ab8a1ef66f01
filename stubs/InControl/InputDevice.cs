// Stand-in for InControl's InputDevice: a pad with the standard named controls, driven by the host.
using System;
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");

		readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);

		public string Name { get; }
		public InputControl LeftStickX { get; }
		public InputControl LeftStickY { get; }
		public InputControl RightStickX { get; }
		public InputControl RightStickY { get; }
		public InputControl LeftTrigger { get; }
		public InputControl RightTrigger { get; }
		public InputControl LeftBumper { get; }
		public InputControl RightBumper { get; }
		public InputControl Action1 { get; }
		public InputControl Action2 { get; }
		public InputControl Action3 { get; }
		public InputControl Action4 { get; }
		public InputControl DPadUp { get; }
		public InputControl DPadDown { get; }
		public InputControl DPadLeft { get; }
		public InputControl DPadRight { get; }
		public InputControl LeftStickButton { get; }
		public InputControl RightStickButton { get; }
		public InputControl Menu { get; }
		public bool MenuWasPressed => Menu.WasPressed;

		// host: a new device with every control at 0; attach it with InputManager.AttachDevice.
		public InputDevice(string name)
		{
			Name = name;
			LeftStickX = Add("LeftStickX"); LeftStickY = Add("LeftStickY");
			RightStickX = Add("RightStickX"); RightStickY = Add("RightStickY");
			LeftTrigger = Add("LeftTrigger"); RightTrigger = Add("RightTrigger");
			LeftBumper = Add("LeftBumper"); RightBumper = Add("RightBumper");
			Action1 = Add("Action1"); Action2 = Add("Action2"); Action3 = Add("Action3"); Action4 = Add("Action4");
			DPadUp = Add("DPadUp"); DPadDown = Add("DPadDown"); DPadLeft = Add("DPadLeft"); DPadRight = Add("DPadRight");
			LeftStickButton = Add("LeftStickButton"); RightStickButton = Add("RightStickButton");
			Menu = Add("Menu");
		}

		InputControl Add(string controlName) => controls[controlName] = new InputControl(controlName);

		// host: the control with this property name (case-insensitive), e.g. "Action4" or "LeftStickX"; ArgumentException if unknown.
		public InputControl Control(string controlName)
		{
			if (controlName != null && controls.TryGetValue(controlName, out InputControl c)) return c;
			throw new ArgumentException($"InputDevice has no control named '{controlName}'.", nameof(controlName));
		}

		// Commits every control; true when any control got a new nonzero value.
		internal bool Commit()
		{
			bool changed = false;
			foreach (InputControl c in controls.Values) changed |= c.Commit();
			return changed;
		}

		internal void Clear() { foreach (InputControl c in controls.Values) c.Clear(); }
	}
}
