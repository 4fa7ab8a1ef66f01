/*
 * Seats frogs through trigger volumes and checks what a seat drives: locking the frog, riding
 * another frog, teleporting, seat cameras, a frog spawner, a driven ball and the wardrobe. Each
 * test builds seats with Hands.Seat, passing the objects the seat activates. It then drops an
 * fjFrogMultiTeleportTrigger1 volume where the frog stands, and Action4 leaves the seat. Several
 * tests set EngineHost.frameTime to Time.fixedDeltaTime, so each frame runs exactly one fixed
 * step.
 */
using System.Collections;
using InControl;
using UnityEngine;
using Xunit;

// Seats and what they drive: seats, seat cameras, wardrobe, spawner, props (F9 C6 D1 D2 D3).
public class Seats : FrogScene
{
	/// <summary>
	/// Fails with all logged exception texts, joined one per line.
	/// </summary>
	static void NoExceptions()
	{
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	// A trigger that seats the frog standing in it, as fjFrogMultiTeleportTrigger1 does.
	static GameObject Trigger(Vector3 position, params fjFrogPlacement[] targets)
	{
		GameObject go = new GameObject("SeatTrigger", typeof(BoxCollider));
		// The trigger is built inactive so that the trigger flag and targets are in place before
		// the component wakes. Scale 2 makes it a 2-unit cube.
		go.SetActive(false);
		go.transform.position = position;
		go.transform.localScale = Vector3.one * 2;
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<fjFrogMultiTeleportTrigger1>().targets = targets;
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void F9_Seats_lock_ride_another_frog_exit_limp_and_teleport()
	{
		// The seat reads the exit press after a fixed step: one fixed step a frame.
		EngineHost.frameTime = Time.fixedDeltaTime;
		fjFrogData rider = FrogPrefabs.Frog("Rider", new Vector3(0, 0, 0), 1, false);
		fjFrogData carrier = FrogPrefabs.Frog("Carrier", new Vector3(6, 0, 0), 2, true);
		EngineHost.Play(0.5f);
		fjFrogPlacement saddle = Hands.Seat(new Vector3(6, 1, 0), carrier.gameObject);
		// The trigger one unit above the origin, where the rider stands, seats the rider in the
		// saddle on the carrier.
		Trigger(Vector3.up, saddle);
		EngineHost.Play(0.2f);
		EngineHost.Play(0.2f);
		Assert.True(saddle.occupied && rider.IsLocked());
		// A seat whose activate list holds the carrier gives that frog to the seated player, 1,
		// and clears its NPC flag. Leaving the seat gives the carrier back to NPC control.
		Assert.False(carrier.isNPC);
		Assert.Equal(1, carrier.playerNum);

		Press(pad.Action4);
		EngineHost.Play(0.3f);
		NoExceptions();
		Assert.False(rider.IsLocked());
		Assert.True(carrier.isNPC);

		// A teleporter hands the frog on to the next seat; GoLimp leaves that seat limp.
		fjFrogPlacement end = Hands.Seat(new Vector3(-6, 0, 0));
		fjFrogPlacement teleporter = Hands.Seat(new Vector3(0, 0, 6));
		teleporter.isTeleporter = true;
		teleporter.nextPlacement = end;
		// Each new trigger goes where the rider now stands, because the rider has moved since
		// leaving the saddle.
		Trigger(rider.GetCharacter().transform.position + Vector3.up, teleporter);
		EngineHost.Play(0.5f);
		// The teleporter passes the frog on, so it ends in end and not in the teleporter seat.
		Assert.True(end.occupied && rider.IsLocked());
		Assert.Equal(end, rider.GetRagdoll().GetFrogFrame());
		// GoLimp frees the frog from the seat and turns it into a ragdoll.
		rider.GoLimp();
		EngineHost.Play(0.1f);
		Assert.False(rider.IsLocked());
		Assert.True(rider.GetRagdoll().IsRagdoll());

		// A portaloo hands the frog on to a teleport target, which sets it down where it stands.
		GameObject loo = new GameObject("Portaloo", typeof(fjAutoDoorTrigger), typeof(fjTeleportPortaloo));
		fjTeleportPortaloo portaloo = loo.GetComponent<fjTeleportPortaloo>();
		// The portaloo uses the fjAutoDoorTrigger on its own object as its door. Its target is a
		// seat marked isTeleportTarget.
		portaloo.autoDoor = loo.GetComponent<fjAutoDoorTrigger>();
		portaloo.target = Hands.Seat(new Vector3(-10, 0, -12));
		portaloo.target.isTeleportTarget = true;
		EngineHost.Play(3f);
		// This seat activates the portaloo. Three seconds later the frog is unlocked and stands
		// within 0.1 of (-10, 0, -12).
		Trigger(rider.GetCharacter().transform.position + Vector3.up, Hands.Seat(new Vector3(19.5f, 0, -1.3f), loo));
		EngineHost.Play(3f);
		Assert.False(rider.IsLocked());
		Assert.True(Vector3.Distance(new Vector3(-10, 0, -12), rider.GetCharacter().transform.position) < 0.1f);
		NoExceptions();
	}

	[Fact]
	public void F9_A_seat_switched_off_while_it_waits_holds_the_frog_again_when_switched_on()
	{
		fjFrogData fd = PlayerFrog();
		fjFrogPlacement seat = Hands.Seat(new Vector3(3, 0, 3));
		Trigger(Vector3.up, seat);
		EngineHost.Play(0.3f);
		Assert.True(fd.IsLocked());
		// Switching the seat off while it holds the frog releases the frog within one step.
		// Switching it back on and triggering again seats the frog anew.
		seat.gameObject.SetActive(false);
		EngineHost.Step();
		Assert.False(fd.IsLocked());

		seat.gameObject.SetActive(true);
		Trigger(fd.GetCharacter().transform.position + Vector3.up, seat);
		EngineHost.Play(1f);
		Assert.True(seat.occupied && fd.IsLocked());
		NoExceptions();
	}

	[Fact]
	public void F9_A_seat_switched_off_while_it_cools_down_leaves_its_frog_in_the_next_seat()
	{
		EngineHost.frameTime = Time.fixedDeltaTime;
		fjFrogData fd = PlayerFrog();
		fjFrogPlacement seat = Hands.Seat(new Vector3(3, 0, 3));
		Trigger(Vector3.up, seat);
		EngineHost.Play(0.3f);
		Press(pad.Action4);
		EngineHost.Play(0.3f);
		Assert.False(fd.IsLocked());

		fjFrogPlacement next = Hands.Seat(new Vector3(-3, 0, 3));
		// The frog has just left seat, which still reports occupied. The second trigger puts the
		// frog into next.
		Trigger(fd.GetCharacter().transform.position + Vector3.up, next);
		EngineHost.Play(0.3f);
		Assert.True(seat.occupied && next.occupied && fd.IsLocked());
		// Switching the first seat off now must not pull the frog out of next.
		seat.gameObject.SetActive(false);
		EngineHost.Step();
		Assert.True(fd.IsLocked());
		Assert.Equal(next, fd.GetRagdoll().GetFrogFrame());
		NoExceptions();
	}

	[Fact]
	public void C6_SeatCameras_scope_takes_over_the_players_camera_while_seated()
	{
		EngineHost.frameTime = Time.fixedDeltaTime;
		// This frog's system also holds a vehicle camera on its focus point.
		Transform system = ((GameObject)Resources.Load("frogs/FrogSystem")).transform;
		fjVehicleCamera vehicleCam = EngineHost.BuildAsset(() => new GameObject("VehicleCamera", typeof(Camera), typeof(fjVehicleCamera))).GetComponent<fjVehicleCamera>();
		// The vehicle camera is parented to the loaded FrogSystem asset before PlayerFrog runs,
		// and it looks at that system's camera focus.
		vehicleCam.transform.parent = system;
		vehicleCam.lookAtTransform = system.GetComponent<fjFrogSystem>().cameraFocus.transform;
		vehicleCam.useLateUpdate = true;
		fjFrogData fd = PlayerFrog();
		fjAmazingFrogCamera playerCam = fd.GetFollowCamera().GetComponent<fjAmazingFrogCamera>();
		GameObject scope = new GameObject("Scope", typeof(Camera));
		scope.SetActive(false);
		// OVERRIDE_CAM marks the scope as a camera that takes over the player's camera. The
		// controller is added too before the scope wakes.
		scope.AddComponent<fjAmazingFrogCamera>().cameraType = AmazingFrogCameraType.OVERRIDE_CAM;
		fjScopeCameraController controller = scope.AddComponent<fjScopeCameraController>();
		scope.SetActive(true);
		Trigger(Vector3.up, Hands.Seat(new Vector3(3, 0, 3), scope));
		EngineHost.Play(0.3f);
		Assert.True(fd.IsLocked() && controller.isControlled);
		Assert.True(playerCam.IsOverridden());

		Press(pad.Action4);
		EngineHost.Play(0.2f);
		// Leaving the seat must undo all three: the lock, the scope control and the override.
		Assert.False(fd.IsLocked() || controller.isControlled || playerCam.IsOverridden());
		NoExceptions();
	}

	[Fact]
	public void C6_Vehicle_camera_with_no_frog_above_it_still_orbits_its_target()
	{
		GameObject target = new GameObject("Target");
		fjVehicleCamera vehicleCam = new GameObject("VehicleCamera", typeof(Camera)).AddComponent<fjVehicleCamera>();
		vehicleCam.lookAtTransform = target.transform;
		vehicleCam.useLateUpdate = true;
		// StartFrog is called directly, with no frog above the camera. After two steps the camera
		// must sit 8 to 10 units from its target, with no exception.
		vehicleCam.StartFrog();
		EngineHost.Steps(2);
		NoExceptions();
		Assert.InRange((vehicleCam.transform.position - target.transform.position).magnitude, 8f, 10f);
	}

	[Fact]
	public void D2_FrogSpawnerSwitch_sitting_spawns_a_frog()
	{
		fjFrogData fd = PlayerFrog();
		GameObject npc = EngineHost.BuildAsset(() => {
			GameObject go = new GameObject("SpawnedFrog");
			// The spawned prefab carries an NPC fjFrogData. After spawning, its frog reference
			// must be set.
			go.AddComponent<fjFrogData>().isNPC = true;
			return go;
		});
		GameObject stand = new GameObject("Stand");
		stand.SetActive(false);
		fjStandSwitch button = stand.AddComponent<fjStandSwitch>();
		button.offRenderer = new GameObject("Off", typeof(MeshRenderer)).GetComponent<Renderer>();
		button.onRenderer = new GameObject("On", typeof(MeshRenderer)).GetComponent<Renderer>();
		button.spawner = new GameObject("Spawner", typeof(fjFrogSpawner)).GetComponent<fjFrogSpawner>();
		button.spawner.frogPrefabs = new[] { npc };
		// The spawn point is (-5, 0, 5), and the copy must appear exactly there.
		button.spawner.spawnLocation = new GameObject("SpawnPoint").transform;
		button.spawner.spawnLocation.position = new Vector3(-5, 0, 5);
		stand.SetActive(true);
		Trigger(Vector3.up, Hands.Seat(new Vector3(3, 0, 3), stand));
		EngineHost.Play(0.5f);
		GameObject spawned = GameObject.Find("SpawnedFrog(Clone)");
		Assert.NotNull(spawned);
		Assert.Equal(new Vector3(-5, 0, 5), spawned.transform.position);
		Assert.True(spawned.GetComponent<fjFrogData>().frog);
		// Sitting turns the stand on: the on renderer is enabled and the switch reports
		// controlled.
		Assert.True(button.onRenderer.enabled && button.isControlled);
		NoExceptions();
	}

	[Fact]
	public void D3_DrivenProps_seated_stick_rolls_the_ball_and_Action1_jumps_it()
	{
		EngineHost.frameTime = Time.fixedDeltaTime;
		fjFrogData fd = PlayerFrog();
		Rigidbody ball = new GameObject("Ball", typeof(Rigidbody), typeof(SphereCollider)).GetComponent<Rigidbody>();
		ball.transform.position = new Vector3(20, 0.5f, 20);
		ball.gameObject.SetActive(false);
		fjTorqueController torque = ball.gameObject.AddComponent<fjTorqueController>();
		torque.ball = ball;
		torque.useJumpForce = true;
		// The seat activates the ball, and with useJumpForce set, Action1 pushes it with jumpForce
		// 0.01.
		torque.jumpForce = 0.01f;
		ball.gameObject.SetActive(true);
		Trigger(Vector3.up, Hands.Seat(new Vector3(3, 0, 3), ball.gameObject));
		EngineHost.Play(0.5f);
		Assert.True(torque.isControlled);

		// The jump pushes at the ball's centre: up, without a spin.
		Press(pad.Action1);
		// Checked right after the press: upward speed above 0.5 and almost no spin.
		Assert.True(ball.velocity.y > 0.5f);
		Assert.True(ball.angularVelocity.magnitude < 0.01f);
		// After a second to land, 0.5 s of full forward stick must spin the ball faster than 1
		// radian per second.
		EngineHost.Play(1f);
		pad.LeftStickY.SetValue(1f);
		EngineHost.Play(0.5f);
		Assert.True(ball.angularVelocity.magnitude > 1f);
		NoExceptions();
	}

	// The frog's skin as the substance asset holds it: an outfit list, a colour and the rebuild flag.
	static ProceduralMaterial Skin()
	{
		ProceduralMaterial skin = new ProceduralMaterial("FrogSkin");
		// Option order is none, BondFrog, MimeFrog, so choosing MimeFrog reads back as index 2.
		skin.SetPropertyDescriptions(new[] {
			new ProceduralPropertyDescription { name = "Special_outfit", type = ProceduralPropertyType.Enum, enumOptions = new[] { "none", "BondFrog", "MimeFrog" } },
			new ProceduralPropertyDescription { name = "skin", type = ProceduralPropertyType.Color4 },
			new ProceduralPropertyDescription { name = "debugspot", type = ProceduralPropertyType.Boolean } });
		// The green default lets the final check show that the saved colour replaced it.
		skin.SetProceduralColor("skin", Color.green);
		return skin;
	}

	[Fact]
	public void D1_Wardrobe_costume_edited_in_the_seat_is_saved_and_applied_again()
	{
		EngineHost.frameTime = Time.fixedDeltaTime;
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		// The skin is assigned before the first Play, so the frog's start-up sees a procedural
		// material.
		fd.frogMaterial = Skin();
		ProceduralMaterial skin = (ProceduralMaterial)fd.frogMaterial;
		EngineHost.Play(0.5f);
		GameObject wardrobe = new GameObject("Wardrobe");
		wardrobe.SetActive(false);
		fjClassSwitch booth = wardrobe.AddComponent<fjClassSwitch>();
		booth.offRenderer = new GameObject("Off", typeof(MeshRenderer)).GetComponent<Renderer>();
		booth.onRenderer = new GameObject("On", typeof(MeshRenderer)).GetComponent<Renderer>();
		// The character editor lives on the wardrobe object that the seat activates.
		booth.characterEditor = wardrobe.AddComponent<fjCharacterEditor>();
		wardrobe.SetActive(true);
		Trigger(Vector3.up, Hands.Seat(new Vector3(3, 0, 3), wardrobe));
		EngineHost.Play(0.3f);
		Assert.True(booth.isControlled);

		// Clicking the MimeFrog option sets Special_outfit on the frog's material to 2.
		GUILayout.Click("MimeFrog");
		EngineHost.Step();
		Assert.Equal(2, skin.GetProceduralEnum("Special_outfit"));
		// The colour is changed directly on the material. Leaving the seat with Action4 must save
		// both outfit and colour for player 1.
		skin.SetProceduralColor("skin", new Color(0.25f, 0.5f, 0.75f, 1f));
		Press(pad.Action4);
		EngineHost.Play(0.2f);
		Assert.False(booth.isControlled || fd.IsLocked());

		// The next frog of player 1 wears the saved costume.
		fjFrogData next = FrogPrefabs.Frog("NextFrog", new Vector3(-5, 0, 0), 1, false);
		// The next player 1 frog gets a fresh green skin. Within 0.2 s it must carry outfit 2 and
		// the edited colour.
		next.frogMaterial = Skin();
		EngineHost.Play(0.2f);
		ProceduralMaterial worn = (ProceduralMaterial)next.frogMaterial;
		Assert.Equal(2, worn.GetProceduralEnum("Special_outfit"));
		Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), worn.GetProceduralColor("skin"));
		NoExceptions();
	}
}
