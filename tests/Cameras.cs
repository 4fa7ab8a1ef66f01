/*
 * Tests how the camera manager chooses among a frog's follow camera, movie and shared cameras and
 * the default camera. They also cover the follow camera's orbit, zoom, side offset and wall
 * avoidance, and how the scene settings apply a quality-level profile or a saved settings string.
 * Each test builds its objects in code and advances the engine with Step, Steps or Play before it
 * asserts.
 */
using InControl;
using UnityEngine;
using Xunit;

// The camera manager, the follow camera and the scene settings (C1 C2 S4).
public class Cameras : FrogScene
{
	static fjCameraManager Manager(Camera defaultCamera)
	{
		// Adding the component to an inactive GameObject delays its Awake and OnEnable until
		// SetActive(true), so defaultCamera is already set when the manager first runs.
		GameObject go = new GameObject("fjSceneManager");
		go.SetActive(false);
		fjCameraManager manager = go.AddComponent<fjCameraManager>();
		manager.defaultCamera = defaultCamera;
		go.SetActive(true);
		return manager;
	}

	static fjAmazingFrogCamera Camera(string name, AmazingFrogCameraType type)
	{
		GameObject go = new GameObject(name, typeof(Camera));
		go.SetActive(false);
		// The same delay lets cameraType be set before the component wakes. The component is
		// fetched again because the AddComponent result was not kept.
		go.AddComponent<fjAmazingFrogCamera>().cameraType = type;
		go.SetActive(true);
		return go.GetComponent<fjAmazingFrogCamera>();
	}

	[Fact]
	public void C1_CameraManager_movie_then_gameplay_then_default_and_escape()
	{
		Camera defaultCamera = new GameObject("Default", typeof(Camera)).GetComponent<Camera>();
		fjCameraManager manager = Manager(defaultCamera);
		AudioListener listener = new GameObject("Listener", typeof(AudioListener)).GetComponent<AudioListener>();
		fjFrogData fd = PlayerFrog();
		Camera follow = fd.GetFollowCamera().GetComponent<Camera>();
		Assert.True(follow.enabled);
		Assert.False(defaultCamera.enabled);
		Assert.Equal(fd.GetFollowCamera().lookAtTransform.position, listener.transform.position);

		fjAmazingFrogCamera movie = Camera("Movie", AmazingFrogCameraType.MOVIE_CAMERA);
		manager.SetIsUsingMovieCamera(movie, true);
		// Another player's camera item, put away, leaves this one on.
		manager.SetIsUsingMovieCamera(Camera("Other", AmazingFrogCameraType.MOVIE_CAMERA), false);
		EngineHost.Step();
		Assert.True(movie.GetComponent<Camera>().enabled);
		Assert.False(follow.enabled);

		// Once the movie camera is put away and the frog's camera is deactivated, no gameplay
		// camera is left, so two steps later the default camera must be the enabled one.
		manager.SetIsUsingMovieCamera(movie, false);
		fd.DeactivateCamera();
		EngineHost.Steps(2);
		Assert.False(follow.enabled);
		Assert.True(defaultCamera.enabled);

		// The menu scene is registered before Escape is held, so the load that the key starts has
		// a scene to build.
		EngineHost.RegisterScene("navigation", () => new GameObject("Menu"));
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Steps(2);
		Assert.Equal("navigation", Application.loadedLevelName);
	}

	[Fact]
	public void Shown_shared_camera_turns_the_default_camera_off()
	{
		Camera defaultCamera = new GameObject("Default", typeof(Camera)).GetComponent<Camera>();
		fjCameraManager manager = Manager(defaultCamera);
		fjAmazingFrogCamera shared = Camera("Shared", AmazingFrogCameraType.SHARED_CAMERA);
		// The shared camera is enabled before the manager is told to use it. The default camera is
		// then expected off.
		shared.SetCameraEnabled(true);
		manager.SetUseSharedCamera(true);
		EngineHost.Steps(2);
		Assert.True(shared.GetComponent<Camera>().enabled);
		Assert.False(defaultCamera.enabled);
	}

	[Fact]
	public void C2_FollowCamera_orbits_with_the_right_stick_and_aims_closer()
	{
		fjFrogData fd = PlayerFrog();
		Transform cam = fd.GetFollowCamera().transform;
		Vector3 focus = fd.GetFollowCamera().lookAtTransform.position;
		Vector3 before = cam.position - focus;
		pad.RightStickX.SetValue(1f);
		EngineHost.Play(0.5f);
		pad.RightStickX.SetValue(0f);
		EngineHost.Step();
		Vector3 after = cam.position - fd.GetFollowCamera().lookAtTransform.position;
		// Zeroing y compares only the horizontal bearing, so a pitch change during the half second
		// adds nothing to the expected 40 to 60 degree orbit.
		before.y = 0; after.y = 0;
		Assert.InRange(Vector3.Angle(before, after), 40f, 60f);

		float far = (cam.position - fd.GetFollowCamera().lookAtTransform.position).magnitude;
		pad.LeftBumper.SetValue(1f);
		EngineHost.Play(0.5f);
		// Zooming must bring the camera under 60 percent of its last distance: from 9 m, for
		// example, to under 5.4 m.
		Assert.True((cam.position - fd.GetFollowCamera().lookAtTransform.position).magnitude < far * 0.6f);

		// One shoulder press, with two fixed steps a frame, moves the unzoomed 1.5 offset to the left.
		EngineHost.frameTime = 0.04f;
		Press(pad.RightStickButton);
		EngineHost.Play(1f);
		// A projection on cam.right near -1.5 means the camera sits about 1.5 m left of its focus.
		Assert.InRange(Vector3.Dot(cam.position - fd.GetFollowCamera().lookAtTransform.position, cam.right), -1.55f, -1.45f);
	}

	[Fact]
	public void Follow_camera_with_no_frog_above_it_still_orbits_its_target()
	{
		GameObject target = new GameObject("Target");
		fjFollowCamera follow = new GameObject("Camera", typeof(Camera)).AddComponent<fjFollowCamera>();
		follow.lookAtTransform = target.transform;
		follow.useLateUpdate = true;
		// No frog data owns this camera, so it is started by hand after useLateUpdate is set. The
		// test asks only for no exception and a distance of 8 to 10 m from the bare target.
		follow.StartFrog();
		EngineHost.Steps(2);
		Assert.Empty(EngineHost.exceptions);
		Assert.InRange((follow.transform.position - target.transform.position).magnitude, 8f, 10f);
	}

	[Fact]
	public void Follow_camera_keeps_out_of_walls()
	{
		fjFrogData fd = PlayerFrog();
		fjFollowCamera follow = fd.GetFollowCamera();
		Vector3 away = follow.transform.position - follow.lookAtTransform.position;
		away.y = 0;
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		// The 20 by 20 by 0.5 wall stands 3 m out along the camera's horizontal direction and
		// faces along it, so it crosses the line between focus and camera. The camera must end up
		// horizontally closer than 3 m.
		wall.transform.position = follow.lookAtTransform.position + away.normalized * 3f;
		wall.transform.rotation = Quaternion.LookRotation(away);
		wall.transform.localScale = new Vector3(20, 20, 0.5f);
		EngineHost.Steps(2);
		Vector3 now = follow.transform.position - follow.lookAtTransform.position;
		now.y = 0;
		Assert.True(now.magnitude < 3f);
	}

	[Fact]
	public void S4_SceneSettings_apply_the_profile_and_a_saved_one_wins()
	{
		GameObject terrain = new GameObject("Terrain", typeof(Terrain));
		// The quality level is set before the settings object exists, so its profile applies: no
		// player kills, ShowFPSInfo set to 1 and a terrain pixel error of 60.
		QualitySettings.SetQualityLevel(0);
		new GameObject("Settings", typeof(fjSceneCustomization));
		EngineHost.Steps(2);
		Assert.False(fjFrogManager.GetInstance().CanKillPlayers());
		Assert.Equal(1, PlayerPrefs.GetInt("ShowFPSInfo"));
		Assert.Equal(60f, terrain.GetComponent<Terrain>().heightmapPixelError);

		// The saved string, stored before the next scene loads, is expected to override the
		// profile's kill setting in that scene.
		PlayerPrefs.SetString("ingamesettings_23", "{\"settings\":[{\"name\":\"pvpToggle\",\"value\":true,\"description\":\"pvp\"}]}");
		EngineHost.RegisterScene("next", () => new GameObject("Settings", typeof(fjSceneCustomization)));
		EngineHost.LoadScene("next");
		EngineHost.Steps(2);
		Assert.True(fjFrogManager.GetInstance().CanKillPlayers());
	}
}
