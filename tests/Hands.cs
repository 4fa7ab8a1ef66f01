/*
 * Drives a player frog through its hand actions by setting values on the shared virtual pad,
 * advancing the engine clock with EngineHost.Play, and checking the interaction, joint, ragdoll
 * and look state that results. Each test gets its frog from PlayerFrog on the FrogScene base. Box,
 * DropHat and Seat build the scene objects the tests need, and Seat is also used by the Seats
 * tests. Most tests end by requiring that the engine host logged no exception during the run.
 */
using System.Collections;
using InControl;
using UnityEngine;
using Xunit;

// Hands: pick up, carry, throw, wear, interact, weapons, look targets (F5 F6 F7 F8).
public class Hands : FrogScene
{
	/// <summary>
	/// Builds a 0.4-unit physics cube with the given mass and returns its body. Callers put it
	/// about 1.2 units ahead of and 0.3 units above the frog's body, so the frog can reach it.
	/// </summary>
	static Rigidbody Box(string name, Vector3 position, float mass)
	{
		GameObject go = new GameObject(name, typeof(Rigidbody), typeof(BoxCollider));
		go.transform.position = position;
		go.transform.localScale = Vector3.one * 0.4f;
		go.GetComponent<Rigidbody>().mass = mass;
		return go.GetComponent<Rigidbody>();
	}

	// A hat dropped on the frog's head, one second after.
	static fjFrogCarriedItem DropHat(fjFrogData fd)
	{
		// The hat starts 3.2 units above the frog so it falls under gravity. The one-second Play
		// gives it time to land.
		Rigidbody hat = Box("hat", fd.GetCharacter().transform.position + Vector3.up * 3.2f, 1);
		hat.gameObject.tag = "Wearable";
		fjFrogCarriedItem wear = hat.gameObject.AddComponent<fjFrogCarriedItem>();
		// automaticPickUp together with WEAR lets contact alone put the hat on, with no button
		// press, as the tests expect.
		wear.automaticPickUp = true;
		wear.holdType = fjHoldType.WEAR;
		EngineHost.Play(1f);
		return wear;
	}

	// A seat as a scene holds it: the Inspector gives it an exit style and an empty list.
	public static fjFrogPlacement Seat(Vector3 position, params GameObject[] activate)
	{
		// With no activate arguments, params gives an empty array rather than null, which matches
		// what a scene-built seat holds.
		fjFrogPlacement seat = new GameObject("Seat", typeof(fjFrogPlacement)).GetComponent<fjFrogPlacement>();
		seat.transform.position = position;
		seat.exitStyle = new ExitStyle();
		seat.objectsToActivate = activate;
		return seat;
	}

	[Fact]
	public void F5_PickUpCarryThrowWear_picks_up_throws_and_wears_a_hat()
	{
		fjFrogData fd = PlayerFrog();
		fjCharacterInteraction ci = fd.GetCharacter().GetCharacterInteraction();
		// The box has mass 5. The 0.2 s wait lets it settle before Action4 picks it up.
		Rigidbody box = Box("box", fd.GetCharacter().transform.position + fd.GetCharacter().transform.forward * 1.2f + Vector3.up * 0.3f, 5);
		EngineHost.Play(0.2f);
		Press(pad.Action4);
		EngineHost.Play(0.2f);
		Assert.True(ci.IsHolding());
		Assert.True(box.GetComponent<fjFrogCarriedItem>().IsHeld());
		// A held item is tied to the frog by a FixedJoint. The test later checks that throwing
		// removes this joint.
		Assert.NotNull(box.GetComponent<FixedJoint>());
		// Carried along: the box keeps up with the walking frog.
		pad.LeftStickY.SetValue(1f);
		EngineHost.Play(1f);
		pad.LeftStickY.SetValue(0f);
		// After a second of full forward stick the frog has moved, so a distance under 1.5 shows
		// the box travelled with it.
		Assert.True(Vector3.Distance(box.position, fd.GetCharacter().transform.position) < 1.5f);

		EngineHost.Play(0.6f);
		// A short right-trigger pulse throws the box. Afterwards the hand is empty, the joint is
		// gone and the box moves faster than 1 unit per second.
		pad.RightTrigger.SetValue(1f);
		EngineHost.Play(0.1f);
		pad.RightTrigger.SetValue(0f);
		EngineHost.Play(0.1f);
		Assert.False(ci.IsHolding());
		Assert.Null(box.GetComponent<FixedJoint>());
		Assert.True(box.velocity.magnitude > 1f);
		// The box is destroyed so nothing stands ahead of the frog when the hat test runs.
		// Otherwise Action4 would pick the box up instead of shedding the hat.
		Object.Destroy(box.gameObject);

		// A hat bumped into is worn on the head; Action4 with nothing ahead sheds it.
		fjFrogCarriedItem wear = DropHat(fd);
		Assert.True(ci.hasHat);
		// Wearing the hat parents it to the ragdoll's head limb.
		Assert.Equal(fd.GetRagdoll().headLimb.transform, wear.transform.parent);
		Press(pad.Action4);
		Assert.False(ci.hasHat);
		Assert.False(wear.IsHeld());
		// Any exception the engine logged during the run fails the test, and the messages are
		// joined into the failure text.
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	[Fact]
	public void F6_Interact_bulb_shows_and_Action4_takes_the_seat_ahead()
	{
		fjFrogData fd = PlayerFrog();
		fjLightBulb lb = fd.GetComponentInChildren<fjLightBulb>();
		// The interaction bulb starts hidden and is expected to show only once something
		// selectable is ahead.
		Assert.False(lb.asset.activeSelf);

		// The seat stands away from the chair, so choosing the chair must move the frog over to
		// the seat.
		fjFrogPlacement seat = Seat(new Vector3(4, 0, 4));
		GameObject chair = new GameObject("Chair", typeof(BoxCollider));
		// The chair is built inactive and woken only after fjFrogSelectPlacement has its seat.
		// This way its start-up code already sees placementSlot.
		chair.SetActive(false);
		chair.transform.position = fd.GetCharacter().transform.position + fd.GetCharacter().transform.forward * 1.5f + Vector3.up * 0.5f;
		chair.AddComponent<fjFrogSelectPlacement>().placementSlot = seat;
		chair.SetActive(true);
		EngineHost.Play(0.2f);
		Assert.True(lb.asset.activeSelf);

		Press(pad.Action4);
		EngineHost.Play(0.2f);
		// Taking the seat locks the frog and makes the seat its ragdoll's frame. The bulb then
		// hides again.
		Assert.True(seat.occupied && fd.IsLocked());
		Assert.Equal(seat, fd.GetRagdoll().GetFrogFrame());
		Assert.False(lb.asset.activeSelf);
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	[Fact]
	public void F7_HandWeapons_gun_is_held_and_RightBumper_fires_a_missile_that_hits()
	{
		fjFrogData fd = PlayerFrog();
		Transform body = fd.GetCharacter().transform;
		// BuildAsset makes prefabs that the launcher and missile clone. The spawned copies are
		// found later by their "(Clone)" names.
		GameObject deposit = EngineHost.BuildAsset(() => new GameObject("Scorch"));
		GameObject missile = EngineHost.BuildAsset(() => {
			GameObject go = new GameObject("Missile", typeof(Rigidbody), typeof(SphereCollider), typeof(fjMissile));
			go.GetComponent<SphereCollider>().radius = 0.1f;
			go.GetComponent<Rigidbody>().useGravity = false;
			fjMissile m = go.GetComponent<fjMissile>();
			// The missile ignores its own collider and removes nothing on impact, so the only
			// trace of a hit expected here is a Scorch copy.
			m.ignoreCollider = go.GetComponent<Collider>();
			m.depositOnImpact = deposit;
			m.removeOnImpact = new GameObject[0];
			return go;
		});
		Rigidbody gun = Box("gun", body.position + body.forward * 1.2f + Vector3.up * 0.3f, 3);
		gun.gameObject.tag = "Weapon";
		// The gun is assembled inactive and woken once the launcher, projectile and muzzle are all
		// set.
		gun.gameObject.SetActive(false);
		gun.gameObject.AddComponent<fjCarryItem>();
		fjProjectileLauncher launcher = gun.gameObject.AddComponent<fjProjectileLauncher>();
		launcher.projectile = missile;
		launcher.ignoreCollider = new[] { gun.GetComponent<Collider>() };
		// The fjSeekAimLocation muzzle sits 1.5 units along the gun's local forward axis.
		GameObject muzzle = new GameObject("Muzzle", typeof(fjSeekAimLocation));
		muzzle.transform.parent = gun.transform;
		muzzle.transform.localPosition = new Vector3(0, 0, 1.5f);
		gun.gameObject.SetActive(true);
		EngineHost.Play(0.2f);

		Press(pad.Action4);
		EngineHost.Play(0.3f);
		Assert.True(fd.GetCharacter().GetCharacterInteraction().IsHolding());
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		// The wall is 15 units ahead, measures 20 by 10 by 4, and is turned with the frog, so a
		// missile flying forward must strike it.
		wall.transform.position = body.position + body.forward * 15 + Vector3.up;
		wall.transform.rotation = body.rotation;
		wall.transform.localScale = new Vector3(20, 10, 4);
		pad.RightBumper.SetValue(1f);
		EngineHost.Play(0.3f);
		pad.RightBumper.SetValue(0f);
		// The missile exists right after the 0.3 s bumper press. After 1.5 s more, its impact has
		// left a Scorch copy.
		Assert.NotNull(GameObject.Find("Missile(Clone)"));
		EngineHost.Play(1.5f);
		Assert.NotNull(GameObject.Find("Scorch(Clone)"));
		EngineHost.Play(5f);
		Assert.Null(GameObject.Find("mylocation"));
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	[Fact]
	public void F7_Swing_of_a_held_bat_knocks_down_the_frog_ahead()
	{
		fjFrogData fd = PlayerFrog();
		Transform body = fd.GetCharacter().transform;
		Rigidbody bat = Box("bat", body.position + body.forward * 1.2f + Vector3.up * 0.3f, 2);
		// An Animator is added first, so the hold-item animation controller has one on which to
		// set its attack integer.
		bat.gameObject.AddComponent<Animator>();
		fjHoldItemAnimationController swing = bat.gameObject.AddComponent<fjHoldItemAnimationController>();
		EngineHost.Play(0.2f);
		Press(pad.Action4);
		// The victim frog is spawned after the pickup press, 1.5 units ahead. The ball, 0.8 units
		// to the right, checks that the swing also strikes loose bodies.
		fjFrogData victim = FrogPrefabs.Frog("Victim", body.position + body.forward * 1.5f, 2, true);
		Rigidbody ball = Box("ball", body.position + body.forward * 0.5f + body.right * 0.8f + Vector3.up * 0.3f, 2);
		EngineHost.Play(0.5f);
		Assert.False(victim.GetRagdoll().IsRagdoll());

		Press(pad.Action3);
		// Action3 only sets the animator's attack integer to 1. The hit itself comes from the
		// animation events sent next.
		Assert.Equal(1, swing.animator.GetInteger("attack"));
		// The animation's events, as the engine sends them.
		bat.SendMessage("OnStartAttack");
		bat.SendMessage("OnApplyAttack");
		EngineHost.Play(0.1f);
		Assert.True(victim.GetRagdoll().IsRagdoll());
		Assert.True(ball.velocity.magnitude > 1f);
		Assert.Equal(LayerMask.NameToLayer("Avatar"), body.gameObject.layer);
		// the keyboard's Fire1 swings it when the pad's button is not pressed
		Assert.Equal(0, swing.animator.GetInteger("attack"));
		// Fire1 is the legacy input button. One Step is enough for it to set attack back to 1.
		Input.SetButton("Fire1", true);
		EngineHost.Step();
		Assert.Equal(1, swing.animator.GetInteger("attack"));
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	[Fact]
	public void F8_LookTargets_follow_the_frog_and_what_it_sees_until_a_focus_is_demanded()
	{
		fjFrogData fd = PlayerFrog();
		// lookAtTarget is the point the ragdoll looks at. It is checked against the ball and then
		// against the demanded focus.
		Transform look = fd.GetRagdoll().lookAtTarget;
		Transform body = fd.GetCharacter().transform;
		pad.LeftStickY.SetValue(1f);
		EngineHost.Play(1f);
		pad.LeftStickY.SetValue(0f);
		EngineHost.Play(1.5f);
		Transform cameraFocus = fd.frog.cameraFocus.transform;
		// After walking for a second and resting 1.5 s, the camera focus must sit 1.6 units above
		// the body, within 0.1.
		Assert.True(Vector3.Distance(cameraFocus.position, body.position + Vector3.up * 1.6f) < 0.1f);

		Rigidbody ball = Box("ball", body.position + body.forward * 1.2f + Vector3.up * 0.3f, 2);
		EngineHost.Play(0.2f);
		// A ball placed ahead becomes the look target within 0.2 s.
		Assert.Equal(ball.position, look.position);

		GameObject demand = new GameObject("Demand");
		// The Demand object is built inactive so that focusOnStart is set before its start-up
		// runs.
		demand.SetActive(false);
		demand.transform.position = new Vector3(30, 5, 30);
		demand.AddComponent<fjDemandFocus>().focusOnStart = true;
		demand.SetActive(true);
		EngineHost.Play(0.2f);
		Assert.Equal(demand.transform.position, look.position);
		// EndFocus hands the look target back to what the frog sees, which is the ball.
		demand.GetComponent<fjDemandFocus>().EndFocus();
		EngineHost.Play(0.1f);
		Assert.Equal(ball.position, look.position);
		Assert.True(EngineHost.exceptions.Count == 0, string.Join("\n", EngineHost.exceptions));
	}

	[Fact]
	public void F5_Pickup_press_does_not_also_shed_the_hat()
	{
		fjFrogData fd = PlayerFrog();
		fjCharacterInteraction ci = fd.GetCharacter().GetCharacterInteraction();
		// The hat goes on first. The single Action4 press with a box ahead must pick the box up
		// and keep the hat on.
		DropHat(fd);
		Assert.True(ci.hasHat);
		Box("box", fd.GetCharacter().transform.position + fd.GetCharacter().transform.forward * 1.2f + Vector3.up * 0.3f, 5);
		EngineHost.Play(0.2f);
		Press(pad.Action4);
		Assert.True(ci.IsHolding() && ci.hasHat);
	}
}
