using InControl;
using UnityEngine;

// A fresh world with the frog's prefabs, a ground and one pad, for the tests of frog jobs.
public abstract class FrogScene
{
	protected readonly InputDevice pad;

	protected FrogScene()
	{
		EngineHost.Reset();
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
		pad = EngineHost.PlugPad();
	}

	// The player's frog at the origin, as a scene holds it, once it has started.
	protected static fjFrogData PlayerFrog()
	{
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);
		return fd;
	}

	// Presses a button for one frame.
	protected void Press(InputControl control)
	{
		control.SetValue(1f);
		EngineHost.Step();
		control.SetValue(0f);
		EngineHost.Step();
	}
}
