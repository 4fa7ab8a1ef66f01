/*
 * Plays car, boat, blimp, floating-body and ship scenarios on the engine host through a virtual
 * pad. The constructor resets the host, registers the frog prefabs and the ground, and plugs in
 * the pad. Each test then spawns a frog into fd and builds its vehicle with Off, Hull, Seat and
 * Part, which keep objects inactive until their fields are set. Parked car and boat bodies swap
 * themselves for a live vehicle made from a prefab built with BuildAsset, and come back where that
 * vehicle was left. Hold, Press, Leave and WalkAwayFrom set the pad's controls while Play advances
 * time, and assertions read positions, seat locks, text and the host's exception list.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static UnityEngine.EngineHost;
using static FrogPrefabs;

// Vehicles: car, boat, blimp, buoyancy and the ship run (V1 V2 V3 V4 V5).
public class Vehicles
{
	/// <summary>
	/// This is the test's one pad, and every input helper sets values on it.
	/// </summary>
	readonly InputDevice pad;
	/// <summary>
	/// Leave and WalkAwayFrom read this, so a test that calls them assigns it first.
	/// </summary>
	fjFrogData fd;

	public Vehicles()
	{
		// Reset runs first so the registered prefabs, ground and pad belong to the fresh host.
		Reset();
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
		pad = PlugPad();
	}

	// An inactive object, so Inspector values are set before Awake.
	static GameObject Off(string name, Vector3 position, params Type[] components)
	{
		var go = new GameObject(name);
		// Components added below wait for the caller's SetActive(true) before Awake, so callers
		// must activate the object themselves.
		go.SetActive(false);
		go.transform.position = position;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A seat whose objects get ActivatePlayerControl; Action4 leaves it.
	static fjFrogPlacement Seat(GameObject parent, Vector3 localPosition, params GameObject[] activate)
	{
		var seat = Child(parent, "Seat", localPosition, typeof(fjFrogPlacement)).GetComponent<fjFrogPlacement>();
		// This may be empty, as for the blimp's passenger seat, which then activates nothing.
		seat.objectsToActivate = activate;
		seat.exitStyle = new ExitStyle();
		return seat;
	}

	static T Part<T>(GameObject parent, string name, params Type[] more) where T : Component
	{
		// The child sits at the parent's origin, and T is added after the extra types.
		return Child(parent, name, Vector3.zero, more).AddComponent<T>();
	}

	static void Water(float level)
	{
		var water = new GameObject("Water");
		water.tag = "WaterSurface";
		// The surface object sits 0.3 above the level given, so Water(-1) puts it at y -0.7.
		water.transform.position = new Vector3(0, level + 0.3f, 0);
	}

	// A 2 x 1 x 4 body of 500 kg: at density 500 it floats with its centre at the water line.
	static GameObject Hull(string name, Vector3 position, params Type[] components)
	{
		var go = Off(name, position, typeof(Rigidbody), typeof(BoxCollider));
		// A 2 x 1 x 4 box is 8 cubic metres.
		go.GetComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		go.GetComponent<Rigidbody>().mass = 500;
		foreach (Type t in components) go.AddComponent(t);
		var buoy = go.GetComponent<fjBuoyancy>();
		// This runs only when fjBuoyancy was among the components: the buoyancy then measures this
		// box, and waves are turned off.
		if (buoy) { buoy.targetCollider = go.GetComponent<BoxCollider>(); buoy.considerWaves = false; }
		return go;
	}

	void Hold(InputControl button, float seconds)
	{
		// The control is released after the time passes, so each call leaves the pad idle again.
		button.SetValue(1f);
		Play(seconds);
		button.SetValue(0f);
	}

	void Press(InputControl button)
	{
		// The button is down for 0.03 seconds, then a step lets the release be seen.
		Hold(button, 0.03f);
		Step();
	}

	// The seat reads Action4 after a fixed step, which not every frame has.
	void Leave()
	{
		// The loop gives up after four presses and stops early once the frog is unlocked.
		for (int i = 0; i < 4 && fd.IsLocked(); i++) Press(pad.Action4);
	}

	// The left stick walks the frog, relative to its camera, away from a point.
	void WalkAwayFrom(Vector3 point, float seconds)
	{
		var cam = fd.GetFollowCamera().transform;
		var away = fd.GetCharacter().transform.position - point;
		// This is the sign of the away direction along the camera's right, so -1, 0 or 1.
		pad.LeftStickX.SetValue(Math.Sign(Vector3.Dot(away, cam.right)));
		// Cross(right, up) is the camera's forward flattened onto the ground, so both stick axes
		// push away from the point relative to the view.
		pad.LeftStickY.SetValue(Math.Sign(Vector3.Dot(away, Vector3.Cross(cam.right, Vector3.up))));
		Play(seconds);
		pad.LeftStickX.SetValue(0f);
		pad.LeftStickY.SetValue(0f);
	}

	// The parked car with a door handle ahead of the frog; its prefab holds paint, a dent mesh, a
	// door that can be lost and a seat by the door.
	static fjCarDummyBody ParkedCar(Material paint, int paintId = -1)
	{
		// The live car is an asset built once, and the parked body turns into an instance of it.
		var prefab = BuildAsset(() =>
		{
			var car = Hull("Car", Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer), typeof(CarControl), typeof(CarDamage), typeof(fjCarController), typeof(fjCarExplosion));
			// It is activated inside the asset build, so its components have run Awake before it
			// serves as a prefab.
			car.SetActive(true);
			// The live car weighs 1 instead of the hull's 500.
			car.GetComponent<Rigidbody>().mass = 1;
			// Four vertices give vertex 3, which later carries a dent that has to reach the parked
			// body.
			car.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
			var controller = car.GetComponent<fjCarController>();
			controller.Car = car.GetComponent<CarControl>();
			controller.skinElements = new Renderer[] { car.GetComponent<MeshRenderer>() };
			car.GetComponent<CarDamage>().DeformMeshes = new[] { car.GetComponent<MeshFilter>() };
			car.GetComponent<fjCarExplosion>().parentObject = controller;
			// This door part leaves to the car's transform; after the explosion no child named
			// Door is left on the car.
			var door = Part<fjJointLeaveParent>(car, "Door");
			door.leaveParent = car.transform;
			door.Car = controller;
			// The seat sits 1.6 to the left and 0.5 down, and taking it activates the car itself.
			var seat = Seat(car, new Vector3(-1.6f, -0.5f, 0), car);
			seat.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
			seat.gameObject.AddComponent<fjCarSeatPlacement>().placementSlot = seat;
			return car;
		});
		// The parked body's centre is 0.5 up, half of its 1-unit height.
		var go = Hull("ParkedCar", new Vector3(0, 0.5f, 0), typeof(MeshFilter), typeof(MeshRenderer), typeof(fjCarDummyBody));
		go.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
		var dummy = go.GetComponent<fjCarDummyBody>();
		// The id is -1 unless a test passes another; the unlisted-paint test passes 3 with only
		// one material listed.
		dummy.selectedMaterialId = paintId;
		dummy.materialOptions = new[] { paint };
		dummy.skinElements = new Renderer[] { go.GetComponent<MeshRenderer>() };
		dummy.carPrefab = prefab;
		dummy.matchDeformMeshes = new[] { go.GetComponent<MeshFilter>() };
		// The detachable part shares the prefab door's name, so after the wreck neither body has a
		// "Door" child.
		dummy.detacthable = new[] { Child(go, "Door", Vector3.zero) };
		var handle = Part<fjCarDummyActivation>(go, "Handle", typeof(BoxCollider));
		// The handle is 2.2 behind the centre, just past the 4-long hull's end at -2 and between
		// the hull and a frog at z -3.5.
		handle.transform.localPosition = new Vector3(0, 0, -2.2f);
		handle.carDummy = dummy;
		// The body is activated last, once all its fields are set.
		go.SetActive(true);
		return dummy;
	}

	[Fact]
	public void V1_Car_is_entered_driven_parked_back_with_its_dents_and_lost_parts()
	{
		fd = FrogPrefabs.Frog("Driver", new Vector3(0, 0, -3.5f), 1, false);
		var paint = new Material((Shader)null);
		var dummy = ParkedCar(paint);
		// Half a second lets the frog settle by the handle before Action4.
		Play(0.5f);
		Press(pad.Action4);
		Play(0.5f);
		var car = Object.FindObjectOfType<fjCarController>();
		// The parked body stays switched off while the live car is out.
		Assert.False(dummy.gameObject.activeSelf);
		Assert.True(car.isControlled);
		// The live car takes its paint from the parked body.
		Assert.Same(paint, car.GetComponent<Renderer>().sharedMaterial);

		Hold(pad.RightTrigger, 1f);
		Assert.True(car.transform.position.z > 2f);
		// This dents the live car's vertex 3 down to -0.3, and the parked body must copy the dent
		// when it returns.
		car.GetComponent<MeshFilter>().mesh.vertices = new[] { Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(1, -0.3f, 1) };
		Leave();
		Play(0.5f);
		// Three seconds of walking take the frog clear of the car before the wreck.
		WalkAwayFrom(car.transform.position, 3f);

		// An explosion wrecks the empty car: its door comes off.
		var parked = car.transform.position;
		// The bomb starts inactive so both flags below are set before its Awake, and it is placed
		// where the car stands.
		var bomb = Off("Bomb", parked, typeof(SphereCollider), typeof(fjExplosionKillTrigger));
		// The chained assignment turns off both frog killing and explosive force.
		bomb.GetComponent<fjExplosionKillTrigger>().killFrogs = bomb.GetComponent<fjExplosionKillTrigger>().useExplosiveForce = false;
		bomb.SetActive(true);
		Play(0.5f);
		Assert.Null(car.transform.Find("Door"));

		// Four seconds later the car is destroyed, and the parked body is back within 0.3 of where
		// the car stood, still dented and without its door.
		Play(4f);
		Assert.True(car == null);
		Assert.True(dummy.gameObject.activeSelf);
		Assert.True(Vector3.Distance(parked, dummy.transform.position) < 0.3f);
		Assert.True(dummy.dummyBody.detectCollisions);
		Assert.Null(dummy.transform.Find("Door"));
		Assert.Equal(-0.3f, dummy.GetComponent<MeshFilter>().mesh.vertices[3].y);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void Car_dummy_with_an_unlisted_paint_id_takes_a_listed_paint()
	{
		var paint = new Material((Shader)null);
		var dummy = ParkedCar(paint, 3);
		Step();
		// With id 3 unlisted, the skin falls back to the one listed material.
		Assert.Same(paint, dummy.GetCarSkin());
		Assert.Empty(exceptions);
	}

	[Fact]
	public void V1_Car_is_entered_when_the_dummy_leaves_a_dent_collider_slot_unassigned()
	{
		fd = FrogPrefabs.Frog("Driver", new Vector3(0, 0, -3.5f), 1, false);
		var dummy = ParkedCar(new Material((Shader)null));
		// The car prefab has a dent collider; the dummy's slot for it holds nothing.
		BuildAsset(() =>
		{
			var car = dummy.carPrefab;
			car.GetComponent<CarDamage>().DeformColliders = new[] { Part<MeshCollider>(car, "Body") };
			return car;
		});
		// The dummy has one slot, left null, against the prefab's one dent collider.
		dummy.matchDeformColliders = new MeshCollider[1];
		Play(0.5f);
		Press(pad.Action4);
		Play(0.5f);
		Assert.True(Object.FindObjectOfType<fjCarController>().isControlled);
		Assert.True(fd.IsLocked());
		Assert.Empty(exceptions);
	}

	static fjBoatDummyBody ParkedBoat(Vector3 position)
	{
		var prefab = BuildAsset(() =>
		{
			// The live boat floats with fjBuoyancy and plays its motor through the AudioSource.
			var boat = Hull("Boat", Vector3.zero, typeof(fjBuoyancy), typeof(AudioSource), typeof(fjBoatController));
			boat.SetActive(true);
			var controller = boat.GetComponent<fjBoatController>();
			controller.boatBody = boat.GetComponent<Rigidbody>();
			controller.boatMotorSound = boat.GetComponent<AudioSource>();
			// The thrust point and engine sit at z -2, the stern end of the 4-long hull.
			controller.forceLocation = Child(boat, "Force", new Vector3(0, 0, -2)).transform;
			controller.engineGo = Child(boat, "Engine", new Vector3(0, 0, -2));
			controller.propelTransform = Child(controller.engineGo, "Propeller", new Vector3(0, -0.8f, 0)).transform;
			// The seat is 3.5 to the left and 1 up, outside the 2-wide hull.
			Seat(boat, new Vector3(-3.5f, 1f, 0), boat);
			return boat;
		});
		var go = Hull("ParkedBoat", position, typeof(fjBoatDummyBody));
		// Without gravity the parked body stays at the height where it was placed.
		go.GetComponent<Rigidbody>().useGravity = false;
		var dummy = go.GetComponent<fjBoatDummyBody>();
		dummy.materialOptions = new[] { new Material((Shader)null) };
		// One empty array serves both fields.
		dummy.skinElements = dummy.lockedRenderers = new Renderer[0];
		dummy.boatPrefab = prefab;
		// In V2 the frog at (97, 0, -3) is sqrt(36 + 1 + 9) ≈ 6.8 from the boat at (103, -1, 0),
		// inside the 10 set here.
		dummy.activationDistance = 10;
		dummy.reactivateRange = 6;
		return dummy;
	}

	[Fact]
	public void V2_Boat_goes_live_near_a_player_is_driven_on_the_water_and_parks_again()
	{
		// Moored off the ground's edge at x = 100; the seat's gangway reaches the shore.
		Water(-1);
		fd = FrogPrefabs.Frog("Skipper", new Vector3(97, 0, -3), 1, false);
		var dummy = ParkedBoat(new Vector3(103, -1, 0));
		// ParkedBoat leaves the body inactive, so it is activated here, after the water and the
		// frog exist.
		dummy.gameObject.SetActive(true);
		Play(3f);
		var boat = Object.FindObjectOfType<fjBoatController>();
		Assert.False(dummy.gameObject.activeSelf);
		// The boat floats at y -1, the level passed to Water.
		Assert.Equal(-1f, boat.transform.position.y, 1);

		// The frog is put straight into the seat instead of walking to it.
		boat.GetComponentInChildren<fjFrogPlacement>().StartHold(fd);
		Play(0.5f);
		Hold(pad.RightTrigger, 1f);
		Assert.True(boat.transform.position.z > 1.5f);
		// Full throttle raises the motor pitch above 1.45.
		Assert.True(boat.boatMotorSound.pitch > 1.45f);

		Leave();
		Play(0.5f);
		var parked = boat.transform.position;
		WalkAwayFrom(parked, 3f);
		Play(2f);
		Assert.True(boat == null);
		Assert.True(dummy.gameObject.activeSelf);
		// Precision 0 compares z rounded to whole units.
		Assert.Equal(parked.z, dummy.transform.position.z, 0);
		Assert.True(dummy.dummyBody.detectCollisions);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void Interacting_with_a_locked_parked_boat_makes_it_live()
	{
		fd = FrogPrefabs.Frog("Skipper", new Vector3(0, 0, -3.5f), 1, false);
		var dummy = ParkedBoat(new Vector3(0, 0.5f, 0));
		// While locked, the body stays parked even with the frog 3.5 away.
		dummy.activationLocked = true;
		var handle = Part<fjBoatDummyActivation>(dummy.gameObject, "Handle", typeof(BoxCollider));
		handle.transform.localPosition = new Vector3(0, 0, -2.2f);
		handle.boatDummy = dummy;
		dummy.gameObject.SetActive(true);
		Play(0.5f);
		Assert.True(dummy.gameObject.activeSelf);
		// Pressing Action4 at the handle makes the boat live.
		Press(pad.Action4);
		Assert.False(dummy.gameObject.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<fjBoatController>());
	}

	// A blimp hovering 4 above the water line, with a pilot's seat and a passenger's seat.
	static fjBlimpController Blimp(out fjFrogPlacement passenger)
	{
		Water(0);
		var go = Hull("Blimp", new Vector3(0, 4, 0), typeof(fjBuoyancy), typeof(fjBlimpController));
		var blimp = go.GetComponent<fjBlimpController>();
		blimp.buoyancy = go.GetComponent<fjBuoyancy>();
		// The offset 4 matches the spawn height, and the passenger test checks that it stays 4.
		blimp.buoyancy.submergeOffset = 4;
		blimp.boatBody = go.GetComponent<Rigidbody>();
		blimp.enginePower = 200;
		blimp.doorTransform = Child(go, "Door", Vector3.zero).transform;
		blimp.forceLocation = Child(go, "Thrust", new Vector3(0, 0, -2)).transform;
		blimp.seekFloor = Child(go, "SeekFloor", new Vector3(0, -0.6f, 0)).transform;
		// Layer mask 1 selects layer 0 alone.
		blimp.groundLayers = 1;
		blimp.leftFan = Part<fjFanController>(go, "LeftFan");
		blimp.rightFan = Part<fjFanController>(go, "RightFan");
		foreach (fjFanController fan in new[] { blimp.leftFan, blimp.rightFan })
		{
			fan.useVariable = true;
			// Each fan turns its own transform as its blades.
			fan.blades = fan.transform;
			fan.fanControls.fanWindDisplay = Child(fan.gameObject, "Wind", Vector3.zero, typeof(MeshRenderer)).transform;
		}
		// The camera stays inactive until its focus is set.
		var cam = Off("BlimpCamera", Vector3.zero, typeof(fjBlimpCamera));
		blimp.blimpCamera = cam.GetComponent<fjBlimpCamera>();
		blimp.blimpCamera.cameraFocus = go.transform;
		cam.SetActive(true);
		// The pilot's seat activates the blimp itself.
		Seat(go, new Vector3(0, 1.5f, 0), go);
		passenger = Seat(go, new Vector3(0, 1.5f, 1.5f));
		go.SetActive(true);
		return blimp;
	}

	[Fact]
	public void V3_Blimp_rises_and_sinks_by_buttons_and_its_fans_steer_it()
	{
		fd = FrogPrefabs.Frog("Pilot", new Vector3(0, 0, -6), 1, false);
		var blimp = Blimp(out fjFrogPlacement passenger);
		var body = blimp.transform;
		Play(1f);
		// Precision 0 means that after a second it still hovers at 4 when rounded to whole units.
		Assert.Equal(4f, body.position.y, 0);

		blimp.GetComponentInChildren<fjFrogPlacement>().StartHold(fd);
		Play(0.5f);
		// Holding Action2 for 1.5 seconds, plus a second after, lifts the blimp above 5.
		Hold(pad.Action2, 1.5f);
		Play(1f);
		var high = body.position.y;
		Assert.True(high > 5f);
		// Action1 then brings it more than 1 below that height.
		Hold(pad.Action1, 1.5f);
		Play(1f);
		Assert.True(body.position.y < high - 1f);

		// Throttle with the stick right: the left fan pushes, the right one runs back, the blimp turns right.
		pad.RightTrigger.SetValue(1f);
		pad.LeftStickX.SetValue(1f);
		Play(1f);
		Assert.Equal(1f, blimp.leftFan.fanControls.variablePowerValue);
		// The right fan runs backwards at half power.
		Assert.Equal(-0.5f, blimp.rightFan.fanControls.variablePowerValue, 1);
		Assert.True(body.position.z > 0.5f);
		// A yaw between 10 and 90 degrees is a right turn.
		Assert.InRange(body.eulerAngles.y, 10f, 90f);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void A_blimp_with_a_passenger_aboard_does_not_sink_to_the_ground()
	{
		fd = FrogPrefabs.Frog("Passenger", new Vector3(0, 0, -6), 1, false);
		var blimp = Blimp(out fjFrogPlacement passenger);
		// The blimp is set to fall to the ground, yet with a passenger seated its offset stays 4.
		blimp.fallToGround = true;
		passenger.StartHold(fd);
		Play(2f);
		Assert.Equal(4f, blimp.buoyancy.submergeOffset);
	}

	[Fact]
	public void V4_Bodies_float_at_the_water_line_and_debris_sinks_and_is_removed()
	{
		Water(0);
		// x 110 is past the ground's edge at 100, over open water.
		var crate = Hull("Crate", new Vector3(110, 0, 0), typeof(fjBuoyancy));
		var debris = Hull("Debris", new Vector3(110, 0, 10), typeof(fjBuoyancy), typeof(fjAutoDestroyObject));
		var removal = debris.GetComponent<fjAutoDestroyObject>();
		// Both delays are 1 second, and removal waits for y to fall below -8.
		removal.delayTime = removal.maxFloatTime = 1;
		removal.minY = -8;
		// The sunk debris comes to rest on the sea bed: once asleep it falls through and is removed.
		var seabed = new GameObject("SeaBed", typeof(BoxCollider));
		// The seabed's centre is at -5.5 with height 1, so its top is at -5, above -8.
		seabed.transform.position = new Vector3(110, -5.5f, 10);
		seabed.transform.localScale = new Vector3(10, 1, 10);
		crate.SetActive(true);
		debris.SetActive(true);
		Play(3f);
		Assert.True(debris.GetComponent<fjBuoyancy>().isFloating);
		Play(27f);
		// The debris is removed within the 30 seconds of play.
		Assert.True(debris == null);
		// The crate, which has no removal component, stays within 0.15 of the water line at 0.
		Assert.InRange(crate.transform.position.y, -0.15f, 0.15f);
		Assert.Empty(exceptions);
	}

	// The ship as a scene holds it, owned by this peer, with its game-over panel drawn in a bitmap font.
	static fjSpaceShipController Ship()
	{
		// The font uses the same 9 by 8 grid of 32-pixel cells as the text tests' font.
		var font = BuildAsset(() => new GameObject("Font", typeof(TextManager)));
		var glyphs = font.GetComponent<TextManager>();
		glyphs.rows = 8; glyphs.cols = 9; glyphs.letterWidth = glyphs.letterHeight = 32; glyphs.textureSize = new Vector2(288, 256);
		// The ship stays inactive, with its NetworkView, until everything is wired.
		var ship = Off("Ship", new Vector3(0, 10, 0), typeof(Rigidbody), typeof(BoxCollider), typeof(NetworkView), typeof(fjSpaceShipControl), typeof(fjSpaceShipController));
		var run = ship.GetComponent<fjSpaceShipController>();
		run.ship = ship.GetComponent<fjSpaceShipControl>();
		run.ship.input = new ShipInput();
		run.ship.warning = Part<TextMesh>(ship, "Warning");
		run.followTrans = Child(ship, "Follow", new Vector3(0, 2, -6)).transform;
		run.ExplosionPos = ship.transform;
		run.gameOverInterface = BuildAsset(() =>
		{
			var display = new GameObject("GameOver").AddComponent<fjGameOverDisplay>();
			display.title = Part<TextDisplay>(display.gameObject, "Title");
			display.title.resourceGameObject = font;
			display.totalBeta = Part<TextMesh>(display.gameObject, "Beta");
			display.totalGamma = Part<TextMesh>(display.gameObject, "Gamma");
			return display.gameObject;
		});
		run.timeRemaining = Part<TextMesh>(ship, "Time");
		run.betaText = Part<TextMesh>(ship, "BetaCount");
		run.gammaText = Part<TextMesh>(ship, "GammaCount");
		var cockpit = Child(ship, "Cockpit", new Vector3(0, 2, 1), typeof(fjOverrideCamera)).GetComponent<fjOverrideCamera>();
		cockpit.ship = run.ship;
		Seat(ship, new Vector3(0, 1.5f, 0), ship, cockpit.gameObject);
		// The NetworkView serialises the ship through the run component.
		ship.GetComponent<NetworkView>().observed = run;
		ship.SetActive(true);
		// The server is started after activation; as server, this peer owns the ship.
		Network.StartServer();
		return run;
	}

	[Fact]
	public void V5_Seated_player_flies_the_ship_and_a_crash_shows_its_cause_on_the_game_over_panel()
	{
		fd = FrogPrefabs.Frog("Pilot", new Vector3(0, 0, -6), 1, false);
		var rock = new GameObject("Rock", typeof(BoxCollider));
		// The rock's near face is at z 150 - 20 = 130, and it spans y -15 to 35 around the ship's
		// height of 10.
		rock.transform.position = new Vector3(0, 10, 150);
		rock.transform.localScale = new Vector3(50, 50, 40);
		var run = Ship();
		// The network asks the owner for the ship's pose: this peer writes it, so it reads the pad.
		Play(0.5f);

		run.GetComponentInChildren<fjFrogPlacement>().StartHold(fd);
		// LeftTrigger sets acceleration to 1.
		pad.LeftTrigger.SetValue(1f);
		Play(0.3f);
		Assert.True(run.ship.inFlight);
		Assert.Equal(1f, run.ship.input.acceleration);
		Assert.True(run.transform.position.z > 5f);
		// The timer reads 1:59 after under a second of play.
		Assert.Equal("1:59", run.timeRemaining.text);
		// The pilot sees from the cockpit; LB with the right stick looks 40 degrees aside.
		var cockpit = run.GetComponentInChildren<fjOverrideCamera>().transform;
		var view = fd.GetFollowCamera().transform;
		// The view sits 0.2 below the cockpit along its up axis and faces the same way.
		Assert.True(Vector3.Distance(cockpit.position - cockpit.up * 0.2f, view.position) < 0.01f);
		Assert.True(Quaternion.Angle(cockpit.rotation, view.rotation) < 0.1f);
		pad.LeftBumper.SetValue(1f);
		pad.RightStickX.SetValue(1f);
		Step();
		Assert.Equal(40f, Vector3.Angle(cockpit.forward, view.forward), 1);
		pad.LeftBumper.SetValue(0f);
		pad.RightStickX.SetValue(0f);

		// Two more seconds at full acceleration end in the crash.
		Play(2f);
		Assert.False(run.ship.inFlight);
		// The crash cause is stored in PlayerPrefs under CauseOfDeath.
		Assert.Equal("You Crashed", PlayerPrefs.GetString("CauseOfDeath"));
		var shown = Object.FindObjectOfType<fjGameOverDisplay>();
		Assert.Equal("0", shown.totalBeta.text);
		// The title is drawn: one quad for each of its ten glyphs (the space has none).
		Assert.Equal(40, shown.title.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		// Two and a half seconds later the run is destroyed and the frog is unlocked.
		Play(2.5f);
		Assert.True(run == null);
		Assert.False(fd.IsLocked());
	}

	[Fact]
	public void Ship_events_hand_bullets_and_explosions_to_the_ship()
	{
		var run = Ship();
		// The hull is made inactive so its target is set before Awake.
		var hull = Off("Hull", Vector3.zero, typeof(fjShipEvents));
		hull.GetComponent<fjShipEvents>().target = run;
		hull.SetActive(true);
		Play(0.1f);
		// SendMessage calls these by name on the hull's components, and within 0.1 seconds the run
		// is destroyed.
		hull.SendMessage("HitByBullet");
		hull.SendMessage("HitExplosion");
		Play(0.1f);
		Assert.True(run == null);
		Assert.Empty(exceptions);
	}
}
