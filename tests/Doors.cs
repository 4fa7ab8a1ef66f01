/*
 * Tests the trigger-pad doors of several kinds, the lever-driven door with its death trigger, and
 * a pressure plate that drives a switch-mode door and a respawning set. It also covers the carried
 * jukebox and the versus music, the crown's attach, loss and cooldown, and the peptide drops. The
 * constructor gives each test a reset engine, registered frog prefabs, ground and one plugged pad.
 * The helpers build trigger or solid boxes, looping audio sources and bare transforms for door
 * leaves. Tests drive the frog through pad inputs and check positions after fixed stretches of
 * Play.
 */
using System.Collections;
using InControl;
using UnityEngine;
using Xunit;

// Doors, switches, music, crown and peptides (W4 W5 W12 W13 W14).
public class Doors
{
	/// <summary>
	/// Kept for the test's lifetime; tests hold inputs such as Action4 on it to act with the player
	/// frog.
	/// </summary>
	readonly InputDevice pad;

	public Doors()
	{
		EngineHost.Reset();
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
		pad = EngineHost.PlugPad();
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = position;
		go.GetComponent<BoxCollider>().size = size;
		go.GetComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	static AudioSource Track(GameObject go)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
		// The clip has 44100 mono samples at 44100 Hz, which is one second of audio, and the
		// source loops it.
		source.clip = AudioClip.Create("Track", 44100, 1, 44100, false);
		return source;
	}

	static Transform Leaf(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.transform;
	}

	/// <summary>
	/// The pad is a 2 m trigger cube at the origin. Its sliding leaf starts at x 10 and moves 2
	/// along X, so open is x 12 and closed is x 10. The fields are set while inactive, before the
	/// components wake.
	/// </summary>
	static GameObject DoorPad(bool bySwitch, out fjSlidingDoor sliding)
	{
		GameObject pad = Box("DoorPad", Vector3.zero, new Vector3(2, 2, 2), true);
		pad.SetActive(false);
		pad.AddComponent<fjAutoDoorTrigger>().activateBySwitch = bySwitch;
		sliding = pad.AddComponent<fjSlidingDoor>();
		sliding.door = Leaf("Door", new Vector3(10, 0, 0));
		sliding.doorAxis = DoorSlideAxis.X;
		sliding.displaceDoor = 2;
		pad.SetActive(true);
		return pad;
	}

	[Fact]
	public void W4_Doors_open_for_a_frog_on_the_pad_and_close_after()
	{
		fjSlidingDoor sliding;
		GameObject doorPad = DoorPad(false, out sliding);
		// The pad is deactivated again so the five extra door components are all set up before any
		// of them wakes.
		doorPad.SetActive(false);
		fjRotatingDoor rotating = doorPad.AddComponent<fjRotatingDoor>();
		rotating.door = Leaf("Swing", new Vector3(20, 0, 0));
		fjSideSlidingDoor side = doorPad.AddComponent<fjSideSlidingDoor>();
		side.doorLeft = Leaf("Left", new Vector3(30, 0, 0));
		side.doorRight = Leaf("Right", new Vector3(30, 0, 0));
		fjRollingDoor rolling = doorPad.AddComponent<fjRollingDoor>();
		rolling.rollDoor = Leaf("Roll", new Vector3(40, 0, 0));
		fjLiftDoor lift = doorPad.AddComponent<fjLiftDoor>();
		lift.lift = Leaf("Lift", new Vector3(50, 0, 0));
		fjMouthDoor mouth = doorPad.AddComponent<fjMouthDoor>();
		mouth.doorTop = Leaf("Top", new Vector3(60, 1, 0));
		mouth.doorBottom = Leaf("Bottom", new Vector3(60, 0, 0));
		doorPad.SetActive(true);
		FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);

		EngineHost.Play(2f);
		// Expected open poses: sliding at 10 + 2, rotating at 105 degrees, side leaf moved to z 1,
		// rolling leaf to (41, 0, 1), lift raised 1 and the mouth top from 1 to 2.
		Assert.Equal(12f, sliding.door.position.x, 3);
		Assert.Equal(105f, rotating.door.localEulerAngles.y, 1);
		Assert.Equal(new Vector3(30, 0, 1), side.doorLeft.position);
		Assert.Equal(new Vector3(41, 0, 1), rolling.rollDoor.position);
		Assert.Equal(1f, lift.lift.position.y, 3);
		Assert.Equal(2f, mouth.doorTop.position.y, 3);

		// Moving the pad 50 m away takes its trigger off the frog, so 2.5 s later the doors must
		// be back at their closed poses.
		doorPad.transform.position = new Vector3(0, 0, 50);
		EngineHost.Play(2.5f);
		Assert.Equal(10f, sliding.door.position.x, 3);
		Assert.Equal(0f, rotating.door.localEulerAngles.y, 1);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W5_Switches_frog_switch_turns_the_swindon_door()
	{
		GameObject doors = new GameObject("SwindonDoor", typeof(AudioSource));
		doors.SetActive(false);
		fjSwindonDoor swindon = doors.AddComponent<fjSwindonDoor>();
		swindon.doorSound = doors.GetComponent<AudioSource>();
		// Both cog arrays are the same empty array, so the door has no cogs to turn; only the
		// pillar, leaves and death trigger are checked.
		swindon.smallCogs = swindon.largeCogs = new Transform[0];
		swindon.pillars = new[] { Leaf("Pillar", Vector3.zero) };
		swindon.pillars[0].parent = doors.transform;
		swindon.leftDoor = Leaf("LeftDoor", Vector3.zero);
		swindon.rightDoor = Leaf("RightDoor", Vector3.zero);
		// The death trigger sits 100 m away so it cannot touch the frog; the test reads only its
		// isLive flag.
		swindon.centerDeathTrigger = Box("Hole", new Vector3(0, 0, 100), Vector3.one, true).AddComponent<fjDeathTrigger>();
		doors.SetActive(true);
		// The lever is a solid box 1.2 m in front of the frog at chest height, so Action4 pressed
		// there reaches it.
		GameObject lever = Box("Lever", new Vector3(0, 0.5f, 1.2f), new Vector3(0.5f, 1, 0.5f), false);
		lever.SetActive(false);
		lever.AddComponent<fjFrogActivateSwitch>().switches = new[] { doors };
		lever.SetActive(true);
		FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);

		pad.Action4.SetValue(1f);
		EngineHost.Play(0.1f);
		pad.Action4.SetValue(0f);
		EngineHost.Play(1.5f);
		// The death trigger is expected off within 1.5 s of the press, and the door fully open
		// with its final poses only after about 9 s more.
		Assert.False(swindon.centerDeathTrigger.isLive);
		EngineHost.Play(9f);
		Assert.True(swindon.isOpen);
		Assert.Equal(-0.35f, swindon.pillars[0].localPosition.y, 2);
		Assert.Equal(27.9f, swindon.leftDoor.localPosition.z, 1);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W5_Switches_pad_opens_a_switch_door_and_spawns_until_emptied()
	{
		fjSlidingDoor sliding;
		DoorPad(true, out sliding);
		// a switch-mode door ignores the frog standing on its pad
		GameObject crate = EngineHost.BuildAsset(() => new GameObject("Crate"));
		GameObject container = new GameObject("Container");
		new GameObject("Crate").transform.parent = container.transform;
		GameObject spawner = new GameObject("Spawner");
		spawner.SetActive(false);
		fjSpawnBySwitch spawn = spawner.AddComponent<fjSpawnBySwitch>();
		spawn.usedPrefabs = new[] { crate };
		spawn.container = container;
		spawner.SetActive(true);

		GameObject switchPad = new GameObject("SwitchPad");
		switchPad.transform.position = new Vector3(0, 0, 20);
		switchPad.SetActive(false);
		fjSwitchPadDetection detection = switchPad.AddComponent<fjSwitchPadDetection>();
		detection.movableComponent = Box("Plate", new Vector3(0, 0, 20), new Vector3(2, 0.2f, 2), false);
		detection.movableComponent.transform.parent = switchPad.transform;
		detection.movableComponent.AddComponent<fjSwitchCollisionPassUpwards>();
		// The plate feeds both the door pad and the spawner, so one press opens the door and shows
		// the container.
		detection.switchTargets = new[] { GameObject.Find("DoorPad"), spawner };
		spawn.switchController = detection;
		switchPad.SetActive(true);

		FrogPrefabs.Frog("Frog", new Vector3(0, 0.5f, 0), 1, false);
		EngineHost.Play(1f);
		// The frog on the door pad does not open the switch-mode door, and the container stays
		// hidden until the plate is pressed.
		Assert.Equal(10f, sliding.door.position.x, 3);
		Assert.False(container.activeSelf);

		FrogPrefabs.Frog("Frog2", new Vector3(0, 0.5f, 20), 2, false);
		EngineHost.Play(4f);
		Assert.Equal(12f, sliding.door.position.x, 3);
		Assert.True(container.activeSelf);
		// The second frog's weight pushes the plate down to y -0.18.
		Assert.Equal(-0.18f, detection.movableComponent.transform.position.y, 3);

		// Once the spawned set is gone the pad rises, the frog on it presses it again and a copy
		// of the crate is spawned in the recorded place.
		Object.Destroy(container.transform.GetChild(0).gameObject);
		EngineHost.Play(0.5f);
		Assert.Equal("Crate(Clone)", container.transform.GetChild(0).name);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W12_Music_jukebox_plays_and_skips_when_its_carrier_drops()
	{
		GameObject jukebox = Box("Jukebox", new Vector3(0, 0.5f, 1.2f), new Vector3(0.5f, 0.5f, 0.5f), false);
		jukebox.SetActive(false);
		jukebox.AddComponent<Rigidbody>();
		jukebox.AddComponent<fjFrogCarriedItem>().broadcastNextTrack = true;
		fjMusicPlayer player = jukebox.AddComponent<fjMusicPlayer>();
		player.soundLib = new[] { Track(jukebox), Track(jukebox) };
		// soundIsPlaying is set before activation, so the first track is expected playing by about
		// 2 s in.
		player.soundIsPlaying = true;
		jukebox.SetActive(true);
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(2.1f);
		Assert.True(player.soundLib[0].isPlaying);

		pad.Action4.SetValue(1f);
		EngineHost.Play(0.1f);
		pad.Action4.SetValue(0f);
		EngineHost.Play(0.3f);
		// The frog acts with the jukebox 1.2 m ahead and then goes limp. After one step the first
		// track must be stopped and the second playing.
		fd.GoLimp(1f);
		EngineHost.Step();
		Assert.False(player.soundLib[0].isPlaying);
		Assert.True(player.soundLib[1].isPlaying);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W12_Music_versus_tracks_follow_how_close_the_players_are()
	{
		GameObject band = new GameObject("VsMusic");
		band.SetActive(false);
		fjVsModeMusic music = band.AddComponent<fjVsModeMusic>();
		music.tracks = new[] { Track(band), Track(band), Track(band) };
		band.SetActive(true);
		FrogPrefabs.Frog("One", new Vector3(-1.5f, 0, 0), 1, false);
		FrogPrefabs.Frog("Two", new Vector3(1.5f, 0, 0), 2, false);
		// the match clock starts two seconds in; half a minute later the pair 3 apart gives 0.49
		EngineHost.Play(32f);
		Assert.Equal(0.49f, music.intensity, 2);
		// At intensity 0.49 the middle of the three tracks is expected near full volume and the
		// outer two near silent.
		Assert.True(music.tracks[1].volume > 0.95f);
		Assert.True(music.tracks[0].volume < 0.1f && music.tracks[2].volume < 0.1f);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W13_Crown_sits_on_the_frog_and_falls_free_when_lost()
	{
		GameObject crowns = new GameObject("Crowns");
		// The crown floats gravity-free 10 m ahead and 5 m up; its Crowns parent is where it must
		// return when lost.
		GameObject go = Box("Crown", new Vector3(0, 5, 10), new Vector3(0.3f, 0.3f, 0.3f), false);
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<MeshRenderer>();
		go.transform.parent = crowns.transform;
		fjCrownController crown = go.AddComponent<fjCrownController>();
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);
		Transform head = fd.GetRagdoll().headLimb.transform;
		Vector3 start = head.position;
		crown.StartCoroutine(crown.SetAsCrown(head, 1));
		// StartCoroutine runs the coroutine up to its first yield at once, so the crown already
		// counts as taken with no step between.
		Assert.False(crown.IsCrownAvailable());

		pad.LeftStickY.SetValue(1f);
		EngineHost.Play(1f);
		pad.LeftStickY.SetValue(0f);
		Assert.True(Vector3.Distance(start, head.position) > 1f);
		// After a second of walking, which moves the head over 1 m, the crown must still sit 0.6 m
		// along the head's up axis.
		Assert.True(Vector3.Distance(head.position + head.up * 0.6f, go.transform.position) < 0.01f);

		crown.StartCoroutine(crown.LooseCrown());
		// LooseCrown reparents the crown to Crowns before its first yield, so the check needs no
		// step.
		Assert.Same(crowns.transform, go.transform.parent);
		EngineHost.Play(0.5f);
		Assert.True(go.transform.position.y < head.position.y);
		Assert.False(crown.IsCrownAvailable());
		EngineHost.Play(1.6f);
		// The crown falls below the head, stays unavailable 0.5 s after loss and is available
		// again after 2.1 s.
		Assert.True(crown.IsCrownAvailable());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void W13_Crown_stays_on_a_frog_gone_limp()
	{
		GameObject go = Box("Crown", new Vector3(0, 5, 10), new Vector3(0.3f, 0.3f, 0.3f), false);
		go.AddComponent<Rigidbody>().useGravity = false;
		fjCrownController crown = go.AddComponent<fjCrownController>();
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);
		Transform head = fd.GetRagdoll().headLimb.transform;
		crown.StartCoroutine(crown.SetAsCrown(head, 1));
		fd.GoLimp(1f);
		EngineHost.Play(0.5f);

		// After going limp for 1 s, the crown must still be 0.6 m along the head's up axis.
		Assert.True(Vector3.Distance(head.position + head.up * 0.6f, go.transform.position) < 0.01f);
	}

	[Fact]
	public void W14_Peptides_drop_in_strands_and_home_in_on_a_player()
	{
		GameObject peptide = EngineHost.BuildAsset(() =>
		{
			// The peptide has its gravity off, a ConstantForce and one Part child assigned as
			// peptidePart.
			GameObject root = new GameObject("Peptide", typeof(Rigidbody), typeof(ConstantForce));
			root.GetComponent<Rigidbody>().useGravity = false;
			GameObject part = new GameObject("Part");
			part.transform.parent = root.transform;
			root.AddComponent<fjCascadePeptide>().peptidePart = part;
			return root;
		});
		GameObject creator = new GameObject("PeptideCreator");
		creator.SetActive(false);
		creator.AddComponent<fjPeptideCreator>().peptide = peptide;
		creator.SetActive(true);
		fjFrogData fd = FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(0.5f);

		// The drop point is 40 m ahead and 5 m up. A count of 2 is expected to give two peptides,
		// each with 7 children one step later.
		fjPeptideCreator.GetInstance().DropPeptide(new Vector3(0, 5, 40), Quaternion.identity, 2);
		EngineHost.Step();
		fjCascadePeptide[] dropped = Object.FindObjectsOfType<fjCascadePeptide>();
		Assert.Equal(2, dropped.Length);
		Assert.Equal(7, dropped[0].transform.childCount);
		EngineHost.Play(1f);
		// Within one more second every dropped peptide must be gone.
		Assert.Empty(Object.FindObjectsOfType<fjCascadePeptide>());
		Assert.Empty(EngineHost.exceptions);
	}
}
