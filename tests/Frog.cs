/*
 * Tests the player frog through its life, moving, ragdoll and NPC behaviour: vaporising,
 * respawning on a button press, walking along the camera's flattened forward, jumping, going limp,
 * standing up, being knocked down, limp boosts and physics pushes. Tests read the frog's state
 * through its data object and the frog manager's range query, and the NPC tests check where a
 * chasing frog ends up. Frogs come from PlayerFrog or FrogPrefabs.Frog, and input goes through the
 * shared pad.
 */
using InControl;
using UnityEngine;
using Xunit;

// The frog: life, movement, ragdoll, NPCs (F1 F2 F3 F4).
public class Frog : FrogScene
{
	[Fact]
	public void F1_FrogLife_spawns_dies_and_respawns_registered()
	{
		// The manager reads the press in FixedUpdate: one fixed step a frame.
		EngineHost.frameTime = Time.fixedDeltaTime;
		fjFrogData fd = PlayerFrog();
		fjFrogSystem first = fd.frog;
		Assert.True(first && fd.frogStarted);
		Assert.Contains(fd, fjFrogManager.GetInstance().GetPlayersInRange(Vector3.zero, 5));

		fd.StartCoroutine(fd.Vaperize());
		EngineHost.Play(0.2f);
		Assert.True(fd.HasBeenKilled());
		Assert.DoesNotContain(fd, fjFrogManager.GetInstance().GetPlayersInRange(Vector3.zero, 5));
		// A press right after death must be ignored: the frog stays dead until the 2 s wait below.
		Press(pad.Action1);
		Assert.True(fd.HasBeenKilled());

		EngineHost.Play(2f);
		Press(pad.Action1);
		EngineHost.Play(0.2f);
		Assert.False(fd.HasBeenKilled());
		// Respawning makes a new fjFrogSystem, not the old one reused, and sets the renderer back
		// to the first customizer mesh.
		Assert.True(fd.frog && fd.frog != first);
		Assert.Same(fd.frogCustomizer.meshes[0], fd.frogCustomizer.frogRenderer.sharedMesh);
		Assert.Contains(fd, fjFrogManager.GetInstance().GetPlayersInRange(Vector3.zero, 5));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void F2_FrogMovement_walks_with_the_camera_jumps_and_air_jumps()
	{
		fjFrogData fd = PlayerFrog();
		Transform body = fd.GetCharacter().transform;
		Vector3 camForward = fd.GetFollowCamera().transform.forward;
		camForward.y = 0;
		Vector3 start = body.position;
		EngineHost.Play(1f);
		// Left alone for a second, the frog must drift less than 0.05 m.
		Assert.True(Vector3.Distance(body.position, start) < 0.05f);
		pad.LeftStickY.SetValue(1f);
		EngineHost.Play(1f);
		// Progress is measured along the camera's flattened forward taken before walking, so the
		// test expects pushing up on the stick to move the frog over 1 m the way the camera faces.
		Assert.True(Vector3.Dot(body.position - start, camForward.normalized) > 1f);
		Assert.True(Mathf.Abs(body.position.y) < 0.1f);
		Animator animator = fd.frog.fAnimation.GetAnimator();
		Assert.True(animator.GetFloat("Forward") > 0.5f);

		pad.Action1.SetValue(1f);
		EngineHost.Play(0.15f);
		Assert.True(body.position.y > 0.1f);
		Assert.False(animator.GetBool("OnGround"));
		Assert.Equal(FrogHop.forward, animator.GetInteger("JumpStyle"));

		pad.Action1.SetValue(0f);
		pad.LeftStickY.SetValue(0f);
		EngineHost.Step();
		Assert.Equal(RAGDOLL_STATE.ANIMATING, fd.GetRagdoll().ragdollState);
		// After the jump is released, a second Action1 press is expected to put the frog into the
		// ragdoll state.
		Press(pad.Action1);
		Assert.Equal(RAGDOLL_STATE.RAGDOLL, fd.GetRagdoll().ragdollState);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void F3_Ragdoll_scales_goes_limp_stands_after_its_delay_is_knocked_down_and_dies()
	{
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false, 1.6f);
		EngineHost.Play(0.5f);
		fjRagdollController ragdoll = fd.GetRagdoll();
		Assert.Equal(1.6f, fd.frog.fAnimation.transform.lossyScale.x, 3);
		Assert.Equal(1.6f, ragdoll.rootLimb.transform.lossyScale.x, 3);
		// the camera, tilted above the ground, stands 9 m off the focus at scale 1
		fd.GetFollowCamera().SetViewXRot(-15f);
		EngineHost.Step();
		// At scale 1.6 the expected camera distance is 9 * 1.6 = 14.4 m, checked to two decimals.
		Assert.Equal(9f * 1.6f, Vector3.Distance(fd.GetFollowCamera().transform.position, fd.frog.cameraFocus.transform.position), 2);
		fd.GoLimp(1f);
		Assert.Equal(RAGDOLL_STATE.RAGDOLL, ragdoll.ragdollState);
		pad.Action1.SetValue(1f);
		EngineHost.Play(0.6f);
		Assert.Equal(RAGDOLL_STATE.RAGDOLL, ragdoll.ragdollState);
		// With Action1 held from the start, the frog is still limp at 0.6 s and standing at 1.2 s,
		// so it waits for its 1 s delay.
		EngineHost.Play(0.6f);
		Assert.Equal(RAGDOLL_STATE.ANIMATING, ragdoll.ragdollState);
		pad.Action1.SetValue(0f);
		EngineHost.Play(0.5f);

		// A heavy crate thrown at its front.
		Transform body = fd.GetCharacter().transform;
		Rigidbody crate = new GameObject("Crate", typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>();
		// The 150 kg crate starts 2.5 m ahead and 1 m up and flies back at the frog at 9 m/s.
		crate.transform.position = body.position + body.forward * 2.5f + Vector3.up;
		crate.mass = 150;
		crate.velocity = -body.forward * 9f;
		EngineHost.Play(0.3f);
		Assert.Equal(RAGDOLL_STATE.RAGDOLL, ragdoll.ragdollState);

		fd.ForceKill();
		EngineHost.Play(0.8f);
		Assert.False(ragdoll.headLimb.GetComponent<Rigidbody>().isKinematic);
		// After death the head must be fully physical, no longer kinematic, with its joint
		// removed.
		Assert.Null(ragdoll.headLimb.GetComponent<CharacterJoint>());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void Ragdoll_boost_interval_counts_from_the_last_boost()
	{
		fjFrogData fd = PlayerFrog();
		fjRagdollController ragdoll = fd.GetRagdoll();
		fd.GoLimp(10f);
		EngineHost.Play(1f);
		Rigidbody pelvis = ragdoll.rootLimb.GetComponent<Rigidbody>();
		ragdoll.RequestFart();
		EngineHost.Play(0.3f);
		// Too soon: refused, and the interval still counts from the first boost.
		ragdoll.RequestFart();
		EngineHost.Play(0.3f);
		ragdoll.RequestFart();
		EngineHost.Play(0.1f);
		Assert.True(pelvis.velocity.y > 0.5f);
	}

	[Fact]
	public void F3_A_limp_frog_lies_still_and_a_push_lifts_it_as_it_lifts_one_limb()
	{
		fjFrogData fd = PlayerFrog();
		fd.GoLimp(100f);
		// a lone body of a limb's size and mass
		Rigidbody box = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody)).GetComponent<Rigidbody>();
		box.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.25f);
		box.mass = 5;
		// The box is 0.25 m wide, with mass 5 like a limb, and starts half its height above y 0 so
		// it rests on the ground.
		box.transform.position = new Vector3(5, 0.125f, 5);
		EngineHost.Play(2f);
		Transform pelvis = fd.GetRagdoll().rootLimb.transform;
		Vector3 lying = pelvis.position;
		EngineHost.Play(8f);
		Assert.True(Vector3.Distance(lying, pelvis.position) < 0.05f);

		// the push a mattress gives each limb, and the same push on the lone body
		float frogFrom = pelvis.position.y, boxFrom = box.position.y, frogRise = 0, boxRise = 0;
		// Both bodies get the same push of 50 over 0.3 s upward. Their highest rise over 50 steps
		// is tracked, and the frog must reach over 75 percent of the box's.
		fd.GetRagdoll().StartAddingImpactForce(50f, 0.3f, Vector3.up);
		fjPhysicsToolBox.GetInstance().StartAddingForceDecreasing(box, 50f, 0.3f, Vector3.up);
		for (int i = 0; i < 50; i++)
		{
			EngineHost.Step();
			frogRise = Mathf.Max(frogRise, pelvis.position.y - frogFrom);
			boxRise = Mathf.Max(boxRise, box.position.y - boxFrom);
		}
		Assert.True(frogRise > 0.75f * boxRise, frogRise + " against " + boxRise);
	}

	[Fact]
	public void F4_NPC_heads_for_the_nearest_player_in_range()
	{
		fjFrogData player = FrogPrefabs.Frog("Player", Vector3.zero, 1, false);
		fjFrogData npc = FrogPrefabs.Frog("NPC", new Vector3(6, 0, 0), 2, true);
		npc.zombieEnabled = true;
		EngineHost.Play(3f);
		// Starting 6 m from the player, the zombie must close to under 5 m on x within 3 s.
		Assert.True(npc.GetLocation().x < 5f);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void NPC_prefers_meat_in_range_to_the_player()
	{
		FrogPrefabs.Frog("Player", Vector3.zero, 1, false);
		fjFrogData npc = FrogPrefabs.Frog("NPC", new Vector3(6, 0, 0), 2, true);
		npc.zombieEnabled = true;
		GameObject meat = new GameObject("Meat");
		meat.tag = "Meat";
		meat.transform.position = new Vector3(6, 0, 6);
		EngineHost.Play(3f);
		// With meat tagged 6 m off to the side, the NPC must move toward it on z and keep x above
		// 5 rather than chase the player.
		Assert.True(npc.GetLocation().z > 1f);
		Assert.True(npc.GetLocation().x > 5f);
	}

	[Fact]
	public void F4_Nearest_frog_is_the_NPC_when_it_is_closer_than_the_player()
	{
		GameObject player = new GameObject("Player");
		player.tag = "PlayerController";
		player.transform.position = new Vector3(0, 0, 3);
		GameObject npc = new GameObject("NPC");
		npc.tag = "NPCController";
		npc.transform.position = new Vector3(0, 0, 2);
		// The seeker is at the origin facing +z. The NPC tag at 2 m beats the player tag at 3 m,
		// both inside 10 m and 90 degrees.
		TrackPlayer nearest = fjScan.GetNearestFrog(new GameObject("Seeker").transform, 10f, 90f);
		Assert.Equal("NPC", nearest.target.name);
	}
}
