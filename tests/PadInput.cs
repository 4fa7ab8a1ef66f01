/*
 * Checks how fjButtonControls turns virtual pad values into per-player and any-player readings.
 * Each test resets EngineHost and registers the controller manager prefab. Pads are plugged in
 * order, so the first is player 1 and the second player 2. Controls are set, and one frame is
 * stepped before anything is read.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;

// Pad input through fjButtonControls (I1).
public class PadInput
{
	public PadInput()
	{
		EngineHost.Reset();
		EngineHost.RegisterPrefab("world/controls/fjControllerManager", () => new GameObject("fjControllerManager", typeof(fjButtonControls)));
	}

	[Fact]
	public void I1_PadInput_per_player_and_any_player()
	{
		InputDevice one = EngineHost.PlugPad();
		InputDevice two = EngineHost.PlugPad();
		fjButtonControls controls = fjButtonControls.GetInstance();
		one.LeftStickX.SetValue(0.1f);
		// Dead zone worked through: 0.1 is below 0.13 and reads 0. 0.565 gives (0.565 - 0.13) /
		// 0.87 = 0.5.
		two.LeftStickX.SetValue(0.565f);
		two.Action1.SetValue(1f);
		EngineHost.Step();
		Assert.Equal(0f, controls.GetAxis(1, fjPlayAxis.LS_X));
		Assert.Equal(0.5f, controls.GetAxis(2, fjPlayAxis.LeftStickX), 3);
		// The any-player axis reads player 2's 0.5, because player 1 is inside the dead zone.
		Assert.Equal(0.5f, controls.GetAxis(fjPlayAxis.Horizontal), 3);
		Assert.False(controls.GetAction1(1));
		Assert.True(controls.GetAction1(2));
		// Down is true only on the first frame the press is seen. On the next step the held button
		// still reads true, but Down is false.
		Assert.True(controls.GetAction1Down(2));
		Assert.True(controls.GetAction1());
		EngineHost.Step();
		Assert.True(controls.GetAction1(2));
		Assert.False(controls.GetAction1Down());

		// A player with no device reads nothing.
		Assert.Equal(0f, controls.GetAxis(3, fjPlayAxis.LS_X));
		Assert.False(controls.GetAction1(3));
		Assert.False(controls.IsMainKeyboard(3));
	}

	[Fact]
	public void Any_player_axis_keeps_small_values_past_the_dead_zone()
	{
		InputDevice pad = EngineHost.PlugPad();
		pad.RightTrigger.SetValue(0.2f);
		EngineHost.Step();
		// (0.2 - 0.13) / 0.87 ≈ 0.0805. The any-player reading must give the same small value and
		// not drop it.
		float expected = (0.2f - 0.13f) / 0.87f;
		Assert.Equal(expected, fjButtonControls.GetInstance().GetAxis(1, fjPlayAxis.RT), 4);
		Assert.Equal(expected, fjButtonControls.GetInstance().GetAxis(fjPlayAxis.RT), 4);
	}

	[Fact]
	public void Every_axis_name_reads_a_control()
	{
		InputDevice pad = EngineHost.PlugPad();
		fjButtonControls controls = fjButtonControls.GetInstance();
		// For every axis name, all eight controls are zeroed, then each is set to 1 alone for one
		// step. At least one control must give a non-zero reading for that axis.
		foreach (fjPlayAxis axis in Enum.GetValues(typeof(fjPlayAxis)))
		{
			foreach (string control in new[] { "LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "LeftTrigger", "RightTrigger", "DPadUp", "DPadDown" })
				pad.Control(control).SetValue(0f);
			EngineHost.Step();
			bool reads = false;
			foreach (string control in new[] { "LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "LeftTrigger", "RightTrigger", "DPadUp", "DPadDown" })
			{
				pad.Control(control).SetValue(1f);
				EngineHost.Step();
				reads |= controls.GetAxis(1, axis) != 0f;
				pad.Control(control).SetValue(0f);
			}
			Assert.True(reads, axis + " reads no control");
		}
	}

	[Fact]
	public void Keyboard_sensitivity_scales_the_right_stick()
	{
		InputDevice keyboard = EngineHost.PlugPad("Keyboard/Mouse");
		// The test expects a sensitivity of 20 to scale the stick by 0.6 before the dead zone: 0.5
		// × 0.6 = 0.3, then (0.3 - 0.13) / 0.87 ≈ 0.195.
		PlayerPrefs.SetInt("mousesensitivity", 20);
		keyboard.RightStickX.SetValue(0.5f);
		EngineHost.Step();
		Assert.True(fjButtonControls.GetInstance().IsMainKeyboard(1));
		Assert.Equal((0.5f * 0.6f - 0.13f) / 0.87f, fjButtonControls.GetInstance().GetAxis(1, fjPlayAxis.RX), 4);
	}
}
