/*
 * Checks the opening flow, the JSON helpers and the sample info panel. Each test registers small
 * scene builders with EngineHost, loads a scene and advances time until the expected name appears
 * in Application.loadedLevelName. The constructor resets the host before every test.
 */
using System.Collections;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The opening: splash, disclaimer, loading screen, JSON helpers, sample info (S1 S2 S3 S5 S6).
public class Opening
{
	public Opening() { EngineHost.Reset(); }

	/// <summary>
	/// Registers the controller manager prefab and the disclaimer, loading and start scenes that
	/// the disclaimer path passes through.
	/// </summary>
	static void RegisterOpening()
	{
		EngineHost.RegisterPrefab("world/controls/fjControllerManager", () => new GameObject("fjControllerManager", typeof(fjButtonControls)));
		EngineHost.RegisterScene("disclaimer", () => new GameObject("Disclaimer", typeof(ExitDisclaimerScene)));
		EngineHost.RegisterScene("LoadingScene", () => new GameObject("Loading", typeof(fjLoadingScene)));
		EngineHost.RegisterScene("swindonIsland", () => new GameObject("fjSceneManager"));
	}

	[Fact]
	public void S1_Splash_loads_navigation_after_three_seconds()
	{
		EngineHost.RegisterScene("splash", () => new GameObject("Splash", typeof(GoMainScene)));
		EngineHost.RegisterScene("navigation", () => new GameObject("Menu"));
		EngineHost.LoadScene("splash");
		// At 2.9 s the splash is still loaded. After 0.2 s more, 3.1 s in all, the three-second
		// mark has passed and navigation loads.
		EngineHost.Play(2.9f);
		Assert.Equal("splash", Application.loadedLevelName);
		EngineHost.Play(0.2f);
		Assert.Equal("navigation", Application.loadedLevelName);
	}

	[Fact]
	public void S2_LeaveDisclaimer_Action4_goes_to_start_scene_through_loading()
	{
		RegisterOpening();
		InputDevice pad = EngineHost.PlugPad();
		EngineHost.LoadScene("disclaimer");
		EngineHost.Play(1f);
		Assert.Equal("disclaimer", Application.loadedLevelName);
		pad.Action4.SetValue(1f);
		// Two frames after the Action4 press the loading scene is current. After 2.2 s more, the
		// stored scene swindonIsland has loaded.
		EngineHost.Steps(2);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		EngineHost.Play(2.2f);
		Assert.Equal("swindonIsland", Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void S3_GoToScene_stores_next_scene_and_waits_two_seconds()
	{
		RegisterOpening();
		EngineHost.LoadScene("disclaimer");
		fjSceneJumper.GetInstance().GoToScene("swindonIsland");
		// GoToScene writes the target under the NextScene key before it changes scene, and the
		// loading scene then goes to that name.
		Assert.Equal("swindonIsland", PlayerPrefs.GetString("NextScene"));
		EngineHost.Step();
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		// After 1.9 s the loading scene is still shown, and after 2.1 s in total it has gone,
		// which brackets a two-second wait.
		EngineHost.Play(1.9f);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		EngineHost.Play(0.2f);
		Assert.Equal("swindonIsland", Application.loadedLevelName);
	}

	[Fact]
	public void Loading_scene_without_a_stored_scene_goes_to_navigation()
	{
		EngineHost.RegisterScene("LoadingScene", () => new GameObject("Loading", typeof(fjLoadingScene)));
		EngineHost.RegisterScene("navigation", () => new GameObject("Menu"));
		// This test stores no NextScene, so the loading scene goes to navigation.
		EngineHost.LoadScene("LoadingScene");
		EngineHost.Play(2.1f);
		Assert.Equal("navigation", Application.loadedLevelName);
	}

	[Fact]
	public void S5_Json_round_trips_and_wrong_shape_gives_null()
	{
		var table = new Hashtable { { "name", "frog" }, { "list", new ArrayList { 1, "two" } } };
		Hashtable back = table.toJson().hashtableFromJson();
		Assert.Equal("frog", back["name"]);
		Assert.Equal(2, ((ArrayList)back["list"]).Count);
		Assert.Equal("two", ((ArrayList)back["list"])[1]);
		// Each helper returns null for JSON of the other shape: an array given to
		// hashtableFromJson, or an object given to arrayListFromJson.
		Assert.Null("[1,2]".hashtableFromJson());
		Assert.Null("{\"a\":1}".arrayListFromJson());
		Assert.Equal(2, "[1,2]".arrayListFromJson().Count);
	}

	[Fact]
	public void S6_SampleInfo_shows_label_and_button_opens_link()
	{
		new GameObject("Info", typeof(SampleInfo));
		EngineHost.Step();
		// GUILayout.shown collects the labels drawn during the step, and the info text must be
		// among them.
		Assert.Contains(GUILayout.shown, t => t.StartsWith("iTween can spin"));
		Assert.Empty(EngineHost.openedUrls);
		// The button is clicked by its text. One step later exactly that address has been opened,
		// once.
		GUILayout.Click("http://itween.pixelplacement.com");
		EngineHost.Step();
		Assert.Equal(new[] { "http://itween.pixelplacement.com" }, EngineHost.openedUrls);
	}
}
