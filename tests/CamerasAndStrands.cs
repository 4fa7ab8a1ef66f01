/*
 * Tests split-screen viewport rects and fields of view for one to four players, including the
 * three-player panorama. It also checks culling distances, clip planes, fog and mask of the
 * layered cameras per quality level, and how the orthographic 2D camera frames a group of frogs.
 * It then builds a small networked strand world, running as server, in which secretase enemies
 * spawn on a planet, cut strand parts, take bullet hits and follow server poses. Each test starts
 * from EngineHost.Reset and builds prefabs in code with BuildAsset.
 */
using UnityEngine;
using Xunit;

// Split screen, camera layers, the shared 2D camera and the networked strand enemies (C3 C4 C5 W15).
public class CamerasAndStrands
{
	public CamerasAndStrands() { EngineHost.Reset(); }

	// Player frogs as a scene holds them; their follow cameras register with the camera manager.
	static fjFrogData[] Frogs(int count, float spacing)
	{
		// The reset is repeated here because the C3 loop calls this once per player count, and
		// each count must start from an empty engine with only its own frogs registered.
		EngineHost.Reset();
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
		fjFrogData[] frogs = new fjFrogData[count];
		for (int i = 0; i < count; i++)
			frogs[i] = FrogPrefabs.Frog("Frog" + (i + 1), new Vector3(i * spacing, 0, 0), i + 1, false);
		return frogs;
	}

	static Camera Cam(fjFrogData fd) { return fd.GetFollowCamera().GetComponent<Camera>(); }

	[Fact]
	public void C3_SplitScreen_rects_and_field_of_view_for_one_to_four_players()
	{
		// Row n-1 holds the expected rects for n players. With three players the first gets the
		// whole left half and the other two stack on the right, top then bottom. With four, the
		// order is top-left, top-right, bottom-left, bottom-right.
		Rect[][] rects = {
			new[] { new Rect(0, 0, 1, 1) },
			new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) },
			new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f) },
			new[] { new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f) } };
		float[] fov = { 55, 65, 45, 45 };
		for (int n = 1; n <= 4; n++)
		{
			fjFrogData[] frogs = Frogs(n, 3);
			// A near camera under the first player's camera follows its rect and field of view.
			GameObject near = new GameObject("NearCamera", typeof(Camera), typeof(fjCameraClone));
			// The near camera is parented under the first player's camera so it moves with it. Its
			// far plane is expected 0.2 beyond the parent's near plane, so the two cameras meet
			// without a gap.
			near.transform.parent = frogs[0].GetFollowCamera().transform;
			fjCameraClone clone = near.GetComponent<fjCameraClone>();
			clone.parentCamera = Cam(frogs[0]);
			clone.myCamera = near.GetComponent<Camera>();
			clone.overrideQuality = true;
			EngineHost.Play(0.5f);
			for (int i = 0; i < n; i++)
			{
				Assert.Equal(rects[n - 1][i], Cam(frogs[i]).rect);
				Assert.Equal(fov[n - 1], Cam(frogs[i]).fieldOfView);
			}
			Assert.Equal(Cam(frogs[0]).rect, clone.myCamera.rect);
			Assert.Equal(fov[n - 1], clone.myCamera.fieldOfView);
			Assert.Equal(Cam(frogs[0]).nearClipPlane + 0.2f, clone.myCamera.farClipPlane);
			Assert.Empty(EngineHost.exceptions);
		}
	}

	[Fact]
	public void C3_three_player_panorama_keeps_its_per_slot_fields_of_view()
	{
		fjFrogData[] frogs = Frogs(3, 3);
		// The panorama preference, set after the frogs exist, gives the first player a full-width
		// top strip at 35 degrees. The other two get 55 degrees each.
		PlayerPrefs.SetInt("usePanoramaSplit", 1);
		EngineHost.Play(0.5f);
		Assert.Equal(new Rect(0, 0.5f, 1, 0.5f), Cam(frogs[0]).rect);
		Assert.Equal(35f, Cam(frogs[0]).fieldOfView);
		Assert.Equal(55f, Cam(frogs[1]).fieldOfView);
		Assert.Equal(55f, Cam(frogs[2]).fieldOfView);
	}

	static fjCameraLayers LayersCamera(bool isFarCam, bool showWater, bool forceMaxDistance)
	{
		GameObject go = new GameObject("Camera");
		// The camera and layer component are added while the object is inactive, so isFarCam,
		// showWater, forceMaxDistance and the 5000 maximum are set before the component wakes.
		go.SetActive(false);
		go.AddComponent<Camera>();
		fjCameraLayers layers = go.AddComponent<fjCameraLayers>();
		layers.isFarCam = isFarCam;
		layers.showWater = showWater;
		layers.forceMaxDistance = forceMaxDistance;
		layers.maximumCullDistance = 5000;
		go.SetActive(true);
		return layers;
	}

	[Fact]
	public void C4_CameraLayers_cull_distances_planes_fog_and_mask_by_quality()
	{
		QualitySettings.SetQualityLevel(0);
		GameObject sun = new GameObject("Sun");
		// The sun points straight down, with the flare as its child, so the expected flare point
		// lies above the camera.
		sun.transform.rotation = Quaternion.LookRotation(Vector3.down);
		GameObject flare = new GameObject("Flare", typeof(fjFlarePosition));
		flare.transform.parent = sun.transform;
		fjCameraLayers layers = LayersCamera(false, true, false);
		Camera cam = layers.GetComponent<Camera>();
		Assert.Equal(80f, cam.farClipPlane);
		Assert.Equal(1.8f, cam.nearClipPlane);
		Assert.Equal(80f, cam.layerCullDistances[LayerMask.NameToLayer("Building")]);
		Assert.Equal(50f, cam.layerCullDistances[LayerMask.NameToLayer("MovableSmall")]);
		Assert.True(RenderSettings.fog);
		Assert.Equal(80f, RenderSettings.fogEndDistance);
		Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
		// Shift binds tighter than bitwise and, so this reads cullingMask & (1 << waterLayer):
		// nonzero only when the water layer is in the mask.
		Assert.NotEqual(0, cam.cullingMask & 1 << LayerMask.NameToLayer("Water"));

		// At the top level the far camera draws to 12000; from the next frame on, before each render, the
		// distances follow the quality level and the flare is moved.
		QualitySettings.SetQualityLevel(4);
		layers.transform.position = new Vector3(10, 0, 0);
		EngineHost.Step();
		// A far camera made after the switch to quality level 4 draws to 12000. The camera made
		// earlier picks up the new distances only on the next render, which the Step before this
		// supplies.
		Assert.Equal(12000f, LayersCamera(true, true, false).GetComponent<Camera>().farClipPlane);
		Assert.Equal(600f, cam.layerCullDistances[LayerMask.NameToLayer("MovableLarge")]);
		// With the camera moved to (10, 0, 0), the flare is expected 3000 straight up from it,
		// opposite the sun's downward direction.
		Assert.True(Vector3.Distance(new Vector3(10, 3000, 0), flare.transform.position) < 0.01f);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void C4_hidden_water_leaves_the_mask_and_a_forced_camera_draws_to_its_maximum()
	{
		Assert.Equal(0, LayersCamera(false, false, false).GetComponent<Camera>().cullingMask & 1 << LayerMask.NameToLayer("Water"));
		// A forced far camera takes maximumCullDistance, 5000 here, in place of 12000.
		Assert.Equal(5000f, LayersCamera(true, true, true).GetComponent<Camera>().farClipPlane);
	}

	[Fact]
	public void C5_Shared2dCamera_centres_on_all_frogs_and_zooms_out_as_they_spread()
	{
		fjFrogData[] frogs = Frogs(2, 12);
		GameObject go = new GameObject("2dCamera");
		go.SetActive(false);
		// The camera starts at z -20 and must keep that depth while it moves in x and y.
		go.transform.position = new Vector3(0, 0, -20);
		go.AddComponent<Camera>().orthographic = true;
		fj2dCameraTracker tracker = go.AddComponent<fj2dCameraTracker>();
		tracker.trackFrogs = frogs;
		go.SetActive(true);
		EngineHost.Play(3f);
		Vector3 a = frogs[0].frog.cameraFocus.transform.position, b = frogs[1].frog.cameraFocus.transform.position;
		Vector3 centre = (a + b) / 2;
		Assert.Equal(centre.x, go.transform.position.x, 1);
		Assert.Equal(centre.y, go.transform.position.y, 1);
		Assert.Equal(-20f, go.transform.position.z);
		float spread = Vector3.Distance(a, b);
		Assert.True(spread > 10);
		// Expected size grows linearly with the spread: 3 + (spread - 2) / 23 * 16. For frogs 12 m
		// apart that is 3 + 10/23*16, about 9.96, checked to one decimal.
		Assert.Equal(3 + (spread - 2) / 23 * 16, go.GetComponent<Camera>().orthographicSize, 1);
		Assert.Empty(EngineHost.exceptions);
	}

	// The strand world: a small planet, one waypoint over it, the plaque, the scatter with a
	// secretase spawner of the given type, and the strand distributor.
	static fjSpawnSecretase[] StrandWorld(Vector3 plaque, params int[] secretaseTypes)
	{
		// Starting a server first makes the strand and secretase NetworkViews act as server-side
		// objects.
		Network.StartServer();
		GameObject planet = new GameObject("Planet", typeof(SphereCollider));
		planet.layer = LayerMask.NameToLayer("Terrain");
		// The planet is a 300 m sphere on the Terrain layer. The scatter's terrainLayer mask below
		// is built from that same layer, so surface spawns land on it.
		planet.GetComponent<SphereCollider>().radius = 300;
		new GameObject("Waypoint").tag = "Waypoint";
		GameObject.Find("Waypoint").transform.position = new Vector3(0, 1000, 0);
		new GameObject("plack_PRE").transform.position = plaque;

		GameObject strand = EngineHost.BuildAsset(StrandPrefab);
		GameObject scatterGo = new GameObject("Scatter");
		scatterGo.SetActive(false);
		scatterGo.AddComponent<fjScatterObjects>().terrainLayer = 1 << planet.layer;
		fjSpawnSecretase[] spawners = new fjSpawnSecretase[secretaseTypes.Length];
		for (int i = 0; i < secretaseTypes.Length; i++)
		{
			// Copying the type into a variable declared inside the loop gives each lambda its own
			// value; the shared loop counter would give every lambda the last i if BuildAsset ran
			// them after the loop.
			int type = secretaseTypes[i];
			spawners[i] = scatterGo.AddComponent<fjSpawnSecretase>();
			spawners[i].useSurfaceSpawn = true;
			// Each spawner gets its own bag number, 1, 2 and on, in parameter order.
			spawners[i].bag = 1 + i;
			spawners[i].objectToSpawn = EngineHost.BuildAsset(() => SecretasePrefab(type));
		}
		scatterGo.SetActive(true);

		GameObject distGo = new GameObject("Distributor");
		distGo.SetActive(false);
		fjDistributeObjects dist = distGo.AddComponent<fjDistributeObjects>();
		dist.resetvars = true;
		dist.objectList = new[] { strand };
		dist.startObjects = 1;
		dist.totalObjects = 1;
		// The distributor has one strand as both start and total count, and autoStartSpawning is
		// off, so the world holds exactly one strand.
		dist.autoStartSpawning = false;
		distGo.SetActive(true);
		return spawners;
	}

	static GameObject Part(GameObject root, string name, float height)
	{
		// Each part has a gravity-free rigidbody and collider, and the returned target is a child
		// at its origin. The strand's target.parent is therefore the physical part, which the
		// tests deactivate or turn.
		GameObject part = new GameObject(name, typeof(Rigidbody), typeof(BoxCollider));
		part.transform.parent = root.transform;
		part.transform.localPosition = new Vector3(0, height, 0);
		part.GetComponent<Rigidbody>().useGravity = false;
		GameObject target = new GameObject(name + "Target");
		target.transform.parent = part.transform;
		target.transform.localPosition = Vector3.zero;
		return target;
	}

	static GameObject StrandPrefab()
	{
		GameObject root = new GameObject("Strand", typeof(NetworkView));
		root.SetActive(false);
		fjAPPStrand strand = root.AddComponent<fjAPPStrand>();
		// Parts stand at heights 1, 3 and 5 as gamma, alpha and beta; the pathfinder goes on the
		// alpha target.
		strand.gammaTarget = Part(root, "Gamma", 1).transform;
		strand.alphaTarget = Part(root, "Alpha", 3).transform;
		strand.betaTarget = Part(root, "Beta", 5).transform;
		strand.alphaTarget.gameObject.AddComponent<fjSecretasePathfinder>();
		root.SetActive(true);
		return root;
	}

	static GameObject SecretasePrefab(int type)
	{
		GameObject root = new GameObject("Secretase", typeof(NetworkView), typeof(fjSecretaseFlight));
		fjSecretaseFlight flight = root.GetComponent<fjSecretaseFlight>();
		flight.secretaseType = type;
		flight.speed = 400;
		GameObject body = new GameObject("Body", typeof(Rigidbody), typeof(SphereCollider), typeof(fjSecretaseEvents));
		body.transform.parent = root.transform;
		body.GetComponent<Rigidbody>().isKinematic = true;
		// The events component sits on the kinematic body, while the flight is on the root, so
		// hits on the body reach the flight through target.
		body.GetComponent<fjSecretaseEvents>().target = flight;
		return root;
	}

	[Fact]
	public void W15_StrandEnemies_spawn_at_drop_points_cut_strands_and_take_hits()
	{
		StrandWorld(new Vector3(0, -5000, 0), 1);
		EngineHost.Steps(2);
		Assert.Equal(1, fjAPPStrand.GetTotalStrands());
		fjAPPStrand strand = Object.FindObjectOfType<fjAPPStrand>();
		// The strand is expected on the planet's surface, 300 m from the centre, and the secretase
		// no more than 1 m outside it.
		Assert.Equal(300f, strand.transform.position.magnitude, 1);
		fjSecretaseFlight flight = Object.FindObjectOfType<fjSecretaseFlight>();
		Assert.True(flight.transform.position.magnitude < 301);

		EngineHost.Play(5f);
		Assert.True(strand.betaCut);
		Assert.False(strand.betaTarget.parent.gameObject.activeSelf);
		Assert.False(strand.gammaCut);

		// A bullet sends HitByBullet to the body it strikes.
		flight.GetComponentInChildren<fjSecretaseEvents>().gameObject.SendMessage("HitByBullet", SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		// A destroyed Unity object compares as false, so this checks that one hit destroyed the
		// whole secretase. A preference records that a beta-type one was destroyed.
		Assert.False(flight);
		Assert.Equal(1, PlayerPrefs.GetInt("betaDestroyed", 0));

		// Once gamma is cut too, a client follows the pose the server sends, its turn included.
		strand.DestroyGamma();
		strand.UpdateStrandState();
		Quaternion turn = Quaternion.Euler(0, 90, 0);
		// The pose keeps the alpha part's current position and adds only the 90 degree yaw, so the
		// check isolates rotation.
		strand.SetNetworklocation(strand.alphaTarget.parent.position, turn);
		EngineHost.Steps(3);
		Assert.True(Quaternion.Angle(turn, strand.alphaTarget.parent.rotation) < 1);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W15_a_strand_cut_free_beside_the_plaque_counts_dangerous_and_is_removed()
	{
		// The plaque is set 40 m above the 300 m surface. With spawners of types 1 and 3, a strand
		// cut free there within 12 s is counted dangerous and leaves the strand total at 0.
		StrandWorld(new Vector3(0, 340, 0), 1, 3);
		EngineHost.Play(12f);
		Assert.Equal(1, fjAPPStrand.dangerStrand);
		Assert.Equal(0, fjAPPStrand.GetTotalStrands());
		Assert.Empty(EngineHost.exceptions);
	}
}
