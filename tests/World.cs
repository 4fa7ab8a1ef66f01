/*
 * Physics-world tests that each build a small scene from plain GameObjects and the game's
 * components, advance simulated time through EngineHost, and then assert on positions, velocities,
 * destruction and kill state. Builders set Inspector fields on inactive objects before switching
 * them on, so Awake and Start see the configured values. Most tests end by asserting that
 * EngineHost recorded no exceptions, so an error logged during the run fails the test even if the
 * other checks pass.
 */
using System.Collections;
using InControl;
using UnityEngine;
using Xunit;

// The physical world: explosions, breakables, bullets, belts, fans, mattress, black hole, hazards
// (W1 W2 W3 W6 W7 W8 W9 W10).
public class World
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each test. The host is reset
	/// before prefabs are registered and ground is added, so no objects carry over from the
	/// previous test.
	/// </summary>
	public World()
	{
		EngineHost.Reset();
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
	}

	// A free unit box; gravity off keeps it where the test puts it.
	static Rigidbody Box(Vector3 position, bool gravity = true)
	{
		GameObject go = new GameObject("Box", typeof(BoxCollider), typeof(Rigidbody));
		go.transform.position = position;
		Rigidbody rb = go.GetComponent<Rigidbody>();
		rb.useGravity = gravity;
		return rb;
	}

	// An inactive object, so Inspector values can be set before Awake.
	static GameObject Off(string name, Vector3 position, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		// Deactivating before AddComponent delays Awake until the caller calls SetActive(true),
		// which gives it time to set fields first.
		go.SetActive(false);
		go.transform.position = position;
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	// A breakable as a scene holds it (empty relay list), inactive until its values are set.
	static fjBreakableObject Breakable(string name, Vector3 position, params System.Type[] components)
	{
		GameObject go = Off(name, position, components);
		fjBreakableObject breakable = go.AddComponent<fjBreakableObject>();
		// The relay list gets a real empty array rather than null. Turning broadCastExplode off
		// keeps a break from reaching anything other than this object.
		breakable.relayObjects = new GameObject[0];
		breakable.broadCastExplode = false;
		return breakable;
	}

	static GameObject Wall(Vector3 position, Vector3 scale, float yaw)
	{
		// The collider's unit box takes its size from scale, and yaw turns it about the vertical
		// axis, which sets the angle bullets meet it at.
		GameObject wall = new GameObject("Wall", typeof(BoxCollider));
		wall.transform.position = position;
		wall.transform.rotation = Quaternion.Euler(0, yaw, 0);
		wall.transform.localScale = scale;
		return wall;
	}

	static fjBullet Bullet(Vector3 position, Vector3 direction)
	{
		GameObject go = Off("Bullet", position, typeof(fjBullet));
		go.transform.rotation = Quaternion.LookRotation(direction);
		fjBullet bullet = go.GetComponent<fjBullet>();
		bullet.impacts = new GameObject[0];
		// A mask of 1 is bit 0 only, the Default layer that these test objects sit on.
		bullet.shootLayers = 1;
		go.SetActive(true);
		return bullet;
	}

	[Fact]
	public void W1_Explosion_pushes_bodies_limps_players_and_kills_NPCs()
	{
		fjFrogData npc = FrogPrefabs.Frog("NPC", new Vector3(1.5f, 0, 0), 2, true);
		fjFrogData player = FrogPrefabs.Frog("Player", new Vector3(-4, 0, 0), 1, false);
		Rigidbody crate = Box(new Vector3(0, 0.5f, 5));
		// Frogs are given half a second to settle before the blast, so the result is not mixed up
		// with spawn-time motion.
		EngineHost.Play(0.5f);

		GameObject bomb = Off("Bomb", new Vector3(0, 0.5f, 0), typeof(SphereCollider), typeof(fjExplosionKillTrigger));
		bomb.SetActive(true);
		EngineHost.Play(1.5f);

		// The crate starts at z = 5, so passing z = 6 means it was pushed away from the bomb by at
		// least one unit.
		Assert.True(crate.position.z > 6f);
		Assert.True(npc.HasBeenKilled());
		Assert.False(player.HasBeenKilled());
		Assert.True(player.GetRagdoll().IsRagdoll());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W1_PointExplosion_pushes_each_body_once_on_every_default_layer()
	{
		Rigidbody single = Box(new Vector3(3, 5, 0), false);
		Rigidbody large = Box(new Vector3(-3, 5, 0), false);
		large.gameObject.layer = LayerMask.NameToLayer("MovableLarge");
		// The second collider is a child of the MovableLarge body. If the explosion pushed once
		// per collider, this body would get twice the push and its speed would not mirror the
		// single box's.
		GameObject second = new GameObject("Second", typeof(BoxCollider));
		second.transform.parent = large.transform;
		second.transform.localPosition = Vector3.zero;

		fjPhysicsToolBox.GetInstance().PointExplosion(new Vector3(0, 5, 0), 1, 6, 10, 0.5f, 0);
		EngineHost.Play(1f);

		Assert.True(single.velocity.x > 1f);
		// The boxes sit 3 units to either side of the centre, so equal and opposite x velocities
		// to two decimals mean each body was pushed exactly once.
		Assert.Equal(single.velocity.x, -large.velocity.x, 2);
	}

	[Fact]
	public void W1_A_push_fades_over_its_whole_duration()
	{
		Rigidbody brief = Box(new Vector3(3, 5, 0), false);
		Rigidbody longer = Box(new Vector3(3, 5, 20), false);
		// The two pushes differ only in duration, 0.5 s against 2 s, and sit 20 units apart so
		// they cannot reach each other's boxes. If a push fades over its whole duration, the total
		// impulse grows with that duration: 2 / 0.5 = 4. The ratio is checked to the nearest whole
		// number.
		fjPhysicsToolBox.GetInstance().PointExplosion(new Vector3(0, 5, 0), 5, 6, 1, 0.5f, 0);
		fjPhysicsToolBox.GetInstance().PointExplosion(new Vector3(0, 5, 20), 5, 6, 1, 2f, 0);
		EngineHost.Play(3f);

		Assert.Equal(4f, longer.velocity.x / brief.velocity.x, 0);
	}

	[Fact]
	public void W1_A_push_ends_when_its_body_is_destroyed()
	{
		Rigidbody box = Box(new Vector3(3, 5, 0), false);
		fjPhysicsToolBox toolBox = fjPhysicsToolBox.GetInstance();
		IEnumerator decreasing = toolBox.StartAddingForceDecreasing(box, 1, 1f, Vector3.right, false);
		IEnumerator atPosition = toolBox.StartAddingForcePosition(box, 1, 1f, Vector3.right, box.position);
		IEnumerator linear = toolBox.StartAddingForce(box, 1, 1f, Vector3.right);
		// One MoveNext call starts each coroutine by hand, without the scheduler, so it has
		// already touched the body before the body goes away.
		Assert.True(decreasing.MoveNext() && atPosition.MoveNext() && linear.MoveNext());
		Object.Destroy(box.gameObject);
		// Destroy takes effect at the end of the frame, so a Step is needed before the coroutines
		// can see that the body is gone.
		EngineHost.Step();

		Assert.False(decreasing.MoveNext());
		Assert.False(atPosition.MoveNext());
		Assert.False(linear.MoveNext());
	}

	[Fact]
	public void W2_Breakable_breaks_on_a_hard_impact_and_spawns_its_pieces()
	{
		GameObject pieces = EngineHost.BuildAsset(() => new GameObject("Pieces"));
		fjBreakableObject breakable = Breakable("Vase", new Vector3(0, 10, 0), typeof(BoxCollider), typeof(Rigidbody));
		GameObject vase = breakable.gameObject;
		// The vase is turned 90° and orientate is off. The spawned pieces must then come out
		// unrotated (within 1°) instead of copying the vase's turn.
		vase.transform.rotation = Quaternion.Euler(0, 90, 0);
		breakable.spawnOnBreak = pieces;
		breakable.orientate = false;
		vase.SetActive(true);
		EngineHost.Play(2f);

		// A destroyed UnityEngine.Object converts to false, so this passes once the vase has
		// broken.
		Assert.False(vase);
		GameObject spawned = GameObject.Find("Pieces(Clone)");
		Assert.True(spawned && spawned.transform.position.y < 1f);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, spawned.transform.rotation), 1);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W2_An_exploded_breakable_halves_the_force_of_the_blast_it_spawns()
	{
		GameObject bomb = EngineHost.BuildAsset(() => new GameObject("Blast", typeof(SphereCollider), typeof(fjExplosionKillTrigger)));
		fjBreakableObject barrel = Breakable("Barrel", new Vector3(0, 0.5f, 0), typeof(BoxCollider));
		barrel.spawnOnBreak = bomb;
		barrel.gameObject.SetActive(true);
		// The first Step lets the barrel start up before the explosion message arrives. The second
		// Step lets the spawned blast set its force.
		EngineHost.Step();
		barrel.SendMessage("HitExplosion");
		EngineHost.Step();

		Assert.Equal(50f, Object.FindObjectOfType<fjExplosionKillTrigger>().explosionForce);
	}

	[Fact]
	public void W2_Destructable_explodes_on_time_pushes_bodies_and_its_sound_outlives_it()
	{
		GameObject mine = Off("Mine", new Vector3(0, 5, 0), typeof(BoxCollider), typeof(AudioSource), typeof(fjDestructablePhysicsObject));
		// 44100 samples at 44100 Hz make a one-second clip, so it is still playing 0.1 s after the
		// mine is gone at 0.6 s.
		mine.GetComponent<AudioSource>().clip = AudioClip.Create("boom", 44100, 1, 44100, false);
		fjDestructablePhysicsObject destructable = mine.GetComponent<fjDestructablePhysicsObject>();
		destructable.limitedByTime = 0.5f;
		destructable.useExplosion = true;
		destructable.useMeshExplosion = false;
		mine.SetActive(true);
		Rigidbody crate = Box(new Vector3(4, 5, 0), false);
		EngineHost.Play(0.6f);

		Assert.False(mine);
		// "One shot audio" is the name Unity gives the temporary object made by
		// AudioSource.PlayClipAtPoint. Finding it playing shows the sound is no longer tied to the
		// destroyed mine.
		Assert.True(GameObject.Find("One shot audio").GetComponent<AudioSource>().isPlaying);
		EngineHost.Play(0.5f);
		Assert.True(crate.velocity.x > 1f);
	}

	[Fact]
	public void W2_JointBreakMessenger_forwards_the_break_force()
	{
		GameObject receiver = new GameObject("Receiver", typeof(BreakProbe));
		Rigidbody a = Box(new Vector3(0, 5, 0), false);
		Box(new Vector3(0, 3, 0));
		FixedJoint joint = a.gameObject.AddComponent<FixedJoint>();
		joint.connectedBody = Object.FindObjectsOfType<Rigidbody>()[1];
		// The upper box floats with gravity off while the lower one hangs from it with gravity on.
		// A break force of 1 gives way under that weight within the 0.2 s run.
		joint.breakForce = 1f;
		a.gameObject.AddComponent<JointBreakMessenger>().target = receiver;
		EngineHost.Play(0.2f);

		Assert.True(receiver.GetComponent<BreakProbe>().force > 1f);
		// The test expects the messenger to remove itself after it has passed the break on.
		Assert.Null(a.GetComponent<JointBreakMessenger>());
	}

	public class BreakProbe : MonoBehaviour
	{
		/// <summary>
		/// -1 means the message never arrived, since any real break force checked here is above 1.
		/// </summary>
		public float force = -1;
		public void OnJointBreak(float breakForce) { force = breakForce; }
	}

	[Fact]
	public void W3_Bullet_ricochets_off_a_wall_into_a_body_and_sends_HitByBullet()
	{
		// A wall turned 60° has the normal (0.866, 0, 0.5). Reflecting the forward shot (0, 0, 1)
		// gives (0, 0, 1) − 2·0.5·n = (−0.866, 0, 0.5). From the wall near z = 10, that path
		// reaches about x = −9, z = 15, where the target stands.
		Wall(new Vector3(0, 5, 10), new Vector3(6, 6, 1), 60);
		GameObject target = Breakable("Target", new Vector3(-9, 5, 15), typeof(BoxCollider), typeof(Rigidbody)).gameObject;
		target.GetComponent<Rigidbody>().useGravity = false;
		target.transform.localScale = new Vector3(2, 2, 2);
		target.SetActive(true);
		fjBullet bullet = Bullet(new Vector3(0, 5, 0), Vector3.forward);
		bullet.maxRicochet = 1;
		EngineHost.Play(0.5f);

		// The target is a breakable, so it is gone only if the ricocheted bullet hit it and its
		// hit message broke it.
		Assert.False(target);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W3_Bullet_counts_each_ricochet_once()
	{
		// The inner faces are at x = ±2. At 30° off forward, each 4-unit crossing moves 6.93 units
		// in z, so the bullet meets the walls at z ≈ 3.5, 10.4 and 17.3.
		Wall(new Vector3(2.5f, 5, 30), new Vector3(1, 6, 60), 0);
		Wall(new Vector3(-2.5f, 5, 30), new Vector3(1, 6, 60), 0);
		fjBullet bullet = Bullet(new Vector3(0, 5, 0), new Vector3(0.5f, 0, 0.866f));
		bullet.maxRicochet = 2;
		EngineHost.Play(1f);

		// Ending near the right wall beyond z = 15 means the bullet reached the third wall after
		// two bounces. If the first impact had counted twice, it would have stopped back at z ≈
		// 3.5.
		Assert.True(bullet.transform.position.x > 1f);
		Assert.True(bullet.transform.position.z > 15f);
	}

	[Fact]
	public void W3_A_fixing_bullet_with_no_body_ends_on_a_wall()
	{
		Wall(new Vector3(0, 5, 10), new Vector3(6, 6, 1), 0);
		fjBullet bullet = Bullet(new Vector3(0, 5, 0), Vector3.forward);
		bullet.fixOnImpact = true;
		// With no rigidbody to stick to, the bullet stays on the wall until removalDelay runs out,
		// and the one-second run is longer than that.
		bullet.removalDelay = 0.5f;
		EngineHost.Play(1f);

		Assert.Empty(EngineHost.exceptions);
		Assert.False(bullet);
	}

	[Fact]
	public void W3_An_explosive_bullet_blasts_bodies_near_its_impact_with_its_own_force()
	{
		Wall(new Vector3(0, 5, 10), new Vector3(6, 6, 1), 0);
		// The wall's front face is at z = 9.5, so the crate is about 2 units from the impact,
		// inside the 3-unit radius.
		Rigidbody crate = Box(new Vector3(2, 5, 9), false);
		fjBullet bullet = Bullet(new Vector3(0, 5, 0), Vector3.forward);
		bullet.useExplosion = true;
		bullet.explosiveForce = 5;
		bullet.explosionRadius = 3;
		EngineHost.Play(1f);

		// The upper bound shows that the blast used the bullet's own force of 5 and not a bigger
		// one.
		Assert.True(crate.velocity.x > 0.1f && crate.velocity.x < 0.8f);
	}

	[Fact]
	public void W3_Seated_turret_aims_its_reticules_and_fires_on_the_bumper()
	{
		InputDevice pad = EngineHost.PlugPad();
		fjFrogData fd = FrogPrefabs.Frog("Gunner", new Vector3(0, 0, -2), 1, false);
		GameObject bullet = EngineHost.BuildAsset(() => new GameObject("Shot", typeof(fjBullet)));
		bullet.GetComponent<fjBullet>().impacts = new GameObject[0];
		Wall(new Vector3(0, 1, 20), new Vector3(20, 20, 1), 0);

		GameObject turret = Off("Turret", new Vector3(0, 1, 0), typeof(NetworkView), typeof(fjTurretProjectileLauncher));
		GameObject barrel = new GameObject("Barrel", typeof(fjSeekAimLocation));
		barrel.transform.parent = turret.transform;
		barrel.transform.localPosition = new Vector3(0, 0, 1);
		barrel.GetComponent<fjSeekAimLocation>().shootLayers = 1;
		Transform reticule = new GameObject("Reticule").transform;
		fjTurretProjectileLauncher launcher = turret.GetComponent<fjTurretProjectileLauncher>();
		launcher.projectile = bullet;
		launcher.reticules = new[] { reticule };
		turret.SetActive(true);

		// The turret starts inactive. It is listed in the seat's objectsToActivate, and EnterHold
		// is the step that switches it on for the gunner.
		GameObject seat = Off("Seat", new Vector3(0, 0, -1), typeof(fjFrogPlacement));
		seat.GetComponent<fjFrogPlacement>().objectsToActivate = new[] { turret };
		seat.SetActive(true);
		EngineHost.Play(0.5f);
		seat.GetComponent<fjFrogPlacement>().EnterHold(fd);
		EngineHost.Play(0.5f);
		// The aim ray from the barrel hits the wall's near face: the wall is 1 unit thick and
		// centred at z = 20, so the face is at 19.5.
		Assert.Equal(19.5f, reticule.position.z, 1);

		pad.RightBumper.SetValue(1f);
		EngineHost.Play(0.1f);
		Assert.Single(Object.FindObjectsOfType<fjBullet>());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W6_Belts_carry_touching_bodies_along()
	{
		GameObject belt = Off("Belt", new Vector3(0, 0.25f, 0), typeof(BoxCollider), typeof(ConveyorBelt));
		// The two belt types are laid out at right angles: this one runs along x and the twin runs
		// along z. Each box should be carried along its own belt's long axis.
		belt.transform.localScale = new Vector3(40, 0.5f, 4);
		belt.SetActive(true);
		GameObject twin = Off("Twin", new Vector3(0, 0.25f, 20), typeof(BoxCollider), typeof(fjConveyorBelt));
		twin.transform.localScale = new Vector3(4, 0.5f, 40);
		twin.SetActive(true);
		Rigidbody a = Box(new Vector3(0, 1, 0));
		Rigidbody b = Box(new Vector3(0, 1, 10));
		EngineHost.Play(1f);

		Assert.True(a.position.x > 2f);
		Assert.True(b.position.z > 12f);
	}

	[Fact]
	public void W7_Fan_pushes_bodies_in_its_wind_and_frogs_fall()
	{
		fjFrogData fd = FrogPrefabs.Frog("Frog", new Vector3(-3, 0, 5), 1, false);
		EngineHost.Play(0.5f);
		GameObject fan = Off("Fan", new Vector3(0, 1, 0), typeof(CapsuleCollider), typeof(fjFanController));
		CapsuleCollider wind = fan.GetComponent<CapsuleCollider>();
		wind.isTrigger = true;
		// Capsule direction 2 is the Z axis. With height 12 and centre z = 6, the wind stretches
		// from the fan to z = 12 with radius 4, and that covers both the crate and the frog about
		// 3.2 units off the axis.
		wind.direction = 2;
		wind.height = 12;
		wind.radius = 4;
		wind.center = new Vector3(0, 0, 6);
		// The blades get a bare transform so the fan has something to spin.
		fan.GetComponent<fjFanController>().blades = new GameObject("Blades").transform;
		fan.SetActive(true);
		Rigidbody crate = Box(new Vector3(2, 1, 3), false);
		EngineHost.Play(0.5f);

		Assert.True(crate.velocity.z > 1f);
		Assert.True(fd.GetRagdoll().IsRagdoll());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W8_Mattress_bounces_bodies_and_wobbles()
	{
		GameObject mattress = Off("Mattress", Vector3.zero, typeof(fjMatressBouncer));
		GameObject top = new GameObject("Top", typeof(BoxCollider), typeof(fjCollisionPassUpwards));
		top.transform.parent = mattress.transform;
		top.transform.localPosition = new Vector3(0, 0.25f, 0);
		top.transform.localScale = new Vector3(4, 0.5f, 4);
		GameObject skin = new GameObject("Skin");
		mattress.GetComponent<fjMatressBouncer>().scaleTarget = skin;
		mattress.SetActive(true);
		Rigidbody ball = Box(new Vector3(0, 3, 0));
		EngineHost.Play(0.8f);
		// A skin scale that is no longer one shows the mattress reacted to the landing.
		Assert.NotEqual(Vector3.one, skin.transform.localScale);
		float peak = 0;
		// The peak over 60 steps is tracked because a single sample after the run could land at
		// any point in the bounce.
		for (int i = 0; i < 60; i++) { EngineHost.Step(); peak = Mathf.Max(peak, ball.position.y); }

		Assert.True(peak > 1.5f);
	}

	[Fact]
	public void W9_BlackHole_repels_and_attracts_bodies_in_its_radius()
	{
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		GameObject repel = Off("Repel", new Vector3(0, 5, 0), typeof(BlackHoleObject));
		repel.SetActive(true);
		GameObject attract = Off("Attract", new Vector3(50, 5, 0), typeof(BlackHoleObject));
		attract.GetComponent<BlackHoleObject>().fMode = BlackHoleMode.ATTRACT;
		attract.SetActive(true);
		Rigidbody pushed = Box(new Vector3(4, 5, 0), false);
		Rigidbody pulled = Box(new Vector3(54, 5, 0), false);
		// This box is 15 units above the repelling hole. It must stay still, which limits the
		// reach to more than 4 units and less than 15.
		Rigidbody above = Box(new Vector3(0, 20, 0), false);
		EngineHost.Play(0.5f);

		Assert.True(pushed.velocity.x > 0.1f);
		Assert.True(pulled.velocity.x < -0.1f);
		Assert.Equal(Vector3.zero, above.velocity);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W10_DeathTrigger_kills_a_frog_entering()
	{
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);
		GameObject pit = new GameObject("Pit", typeof(BoxCollider), typeof(fjDeathTrigger));
		pit.GetComponent<BoxCollider>().isTrigger = true;
		// The trigger is placed over a frog that has already settled, so the kill comes from the
		// frog being inside it and not from being spawned there.
		pit.transform.position = new Vector3(0, 1, 0);
		EngineHost.Play(0.2f);

		Assert.True(fd.HasBeenKilled());
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// Shared setup for the shark tests: a trigger jaw placed on the frog grabs it during the
	/// second half-second. The shark is passed out so tests can move it afterwards.
	/// </summary>
	fjFrogData Bitten(out fjSharkController shark)
	{
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);
		shark = new GameObject("Shark", typeof(fjSharkController)).GetComponent<fjSharkController>();
		shark.transform.position = new Vector3(0, 1, 0);
		GameObject jaws = new GameObject("Jaws", typeof(BoxCollider), typeof(fjSharkJawsTrigger));
		jaws.GetComponent<BoxCollider>().isTrigger = true;
		jaws.transform.parent = shark.transform;
		jaws.transform.localPosition = Vector3.zero;
		jaws.GetComponent<fjSharkJawsTrigger>().shark = shark;
		EngineHost.Play(0.5f);
		return fd;
	}

	[Fact]
	public void W10_Shark_takes_a_frog_and_kills_it_after_killTime()
	{
		fjSharkController shark;
		fjFrogData fd = Bitten(out shark);
		Assert.True(fd.GetIsDoneFor() && fd.GetRagdoll().IsRagdoll());
		// Moving the shark tests that the grabbed ragdoll is carried with it while the frog is
		// still alive.
		shark.transform.position = new Vector3(0, 1, 10);
		EngineHost.Play(1f);
		Assert.True(fd.GetRagdoll().GetTargetTransform().position.z > 8f);
		Assert.False(fd.HasBeenKilled());
		// The frog was not dead 1 s after the move but is dead after 3 more seconds, so the kill
		// comes later than the grab.
		EngineHost.Play(3f);

		Assert.True(fd.HasBeenKilled());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W10_A_frog_that_escapes_the_shark_lives()
	{
		fjSharkController shark;
		fjFrogData fd = Bitten(out shark);
		fd.EscapeShark();
		// the shark swims on without it
		shark.transform.position = new Vector3(0, 1, 10);
		// Five seconds is longer than the 4 s that killed the frog in the previous test, so the
		// frog surviving shows the escape cancelled the kill.
		EngineHost.Play(5f);

		Assert.False(fd.GetIsDoneFor() || fd.HasBeenKilled());
	}
}
