// The start: a short console host playing the engine's part for the game's opening. It registers
// the scenes and prefabs the opening needs (scenes and prefabs are engine assets: this host builds
// the objects they would hold), plugs one pad, loads the disclaimer scene and plays frames.
using System;
using InControl;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		EngineHost.RegisterPrefab("world/controls/fjControllerManager", () => new GameObject("fjControllerManager", typeof(fjButtonControls)));
		EngineHost.RegisterScene("disclaimer", () => new GameObject("Disclaimer", typeof(ExitDisclaimerScene)));
		EngineHost.RegisterScene("LoadingScene", () => new GameObject("Loading", typeof(fjLoadingScene)));
		EngineHost.RegisterScene("swindonIsland", BuildSwindonIsland);

		InputDevice pad = EngineHost.PlugPad();
		EngineHost.LoadScene("disclaimer");
		for (int second = 1; second <= 6; second++)
		{
			if (second == 2) pad.Action4.SetValue(1f);
			if (second == 3) pad.Action4.SetValue(0f);
			EngineHost.Play(1f);
			Console.WriteLine("t=" + second + "s scene: " + Application.loadedLevelName);
		}
	}

	static void BuildSwindonIsland()
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.localScale = new Vector3(200f, 1f, 200f);
		new GameObject("fjSceneManager");
		new GameObject("fjControllerManager", typeof(fjButtonControls));
	}
}
