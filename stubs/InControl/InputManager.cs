// Stand-in for InControl's InputManager: the attached devices and the most recently used one, stepped once per frame by the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static InputDevice active;

		public static ReadOnlyCollection<InputDevice> Devices { get; } = devices.AsReadOnly();

		public static InputDevice ActiveDevice => active ?? (devices.Count > 0 ? devices[0] : InputDevice.Null);

		// host: adds a device (ignored if already attached); it gets the next player slot.
		public static void AttachDevice(InputDevice device)
		{
			if (device == null) throw new ArgumentNullException(nameof(device));
			if (device == InputDevice.Null) throw new ArgumentException("InputDevice.Null cannot be attached.", nameof(device));
			if (!devices.Contains(device)) devices.Add(device);
		}

		// host: detaches every device and forgets the active one.
		public static void Reset()
		{
			foreach (InputDevice d in devices) d.Clear();
			devices.Clear();
			active = null;
		}

		// host: call once at the start of every frame; commits the values set since the last call.
		public static void Update()
		{
			foreach (InputDevice d in devices)
				if (d.Commit()) active = d;
		}
	}
}
