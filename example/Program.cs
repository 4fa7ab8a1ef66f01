// The start: a short console host playing the engine's part for the game's opening. It registers
// the scenes and prefabs the opening needs (scenes and prefabs are engine assets: this host builds
// the objects they would hold), plugs one pad, loads the disclaimer scene and plays frames: Action4
// leaves the disclaimer, the left stick walks the frog and Action1 jumps.
using System;
using InControl;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		FrogPrefabs.Register();
		EngineHost.RegisterScene("disclaimer", () => new GameObject("Disclaimer", typeof(ExitDisclaimerScene)));
		EngineHost.RegisterScene("LoadingScene", () => new GameObject("Loading", typeof(fjLoadingScene)));
		EngineHost.RegisterScene("swindonIsland", BuildSwindonIsland);

		InputDevice pad = EngineHost.PlugPad();
		EngineHost.LoadScene("disclaimer");
		for (int second = 1; second <= 10; second++)
		{
			if (second == 2) pad.Action4.SetValue(1f);
			if (second == 3) pad.Action4.SetValue(0f);
			if (second == 6) pad.LeftStickY.SetValue(1f);
			if (second == 8)
			{
				// Stand still, then hold Action1: the frog leaves the ground.
				pad.LeftStickY.SetValue(0f);
				EngineHost.Play(0.5f);
				pad.Action1.SetValue(1f);
				EngineHost.Play(0.3f);
				Report("jump");
				pad.Action1.SetValue(0f);
				EngineHost.Play(0.2f);
			}
			else EngineHost.Play(1f);
			Report(second + "s");
		}
	}

	static void BuildSwindonIsland()
	{
		FrogPrefabs.Ground();
		new GameObject("fjSceneManager");
		new GameObject("AudioListener", typeof(AudioListener));
		new GameObject("fjControllerManager", typeof(fjButtonControls));
		FrogPrefabs.Frog("PlayerFrog", Vector3.zero, 1, false);
	}

	static void Report(string when)
	{
		string line = "t=" + when + " scene: " + Application.loadedLevelName;
		GameObject frog = GameObject.Find("PlayerFrog");
		if (frog)
		{
			fjFrogData data = frog.GetComponent<fjFrogData>();
			line += "  frog: " + data.GetCharacter().transform.position + " " + data.GetRagdoll().ragdollState
				+ "  camera: " + data.GetFollowCamera().transform.position;
		}
		Console.WriteLine(line);
	}
}
