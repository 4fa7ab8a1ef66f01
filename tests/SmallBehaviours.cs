/*
 * Each test builds one small behaviour with Build, runs the engine for a set time and checks a
 * single effect on the object, its renderer, its body or its neighbours. The constructor resets
 * EngineHost so that objects from earlier tests are gone.
 */
using UnityEngine;
using Xunit;

// The small behaviours (W11), one test each.
public class SmallBehaviours
{
	public SmallBehaviours()
	{
		EngineHost.Reset();
	}

	// Inspector values are set before Awake: build inactive, set, then wake.
	static T Build<T>(string name, System.Action<T> set, params System.Type[] components) where T : Component
	{
		// The extra components are added first, so T and the set callback can already find them on
		// the object. set may also move or reparent the object before it wakes.
		GameObject go = new GameObject(name, components);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static Rigidbody Ball(Vector3 position)
	{
		GameObject ball = new GameObject("Ball", typeof(SphereCollider), typeof(Rigidbody));
		ball.transform.position = position;
		return ball.GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Receives ActivateTransition and counts the calls, so a test can see how many times a trigger
	/// sent it.
	/// </summary>
	public class Transition : MonoBehaviour
	{
		public int count;
		public void ActivateTransition() { count++; }
	}

	[Fact]
	public void W11_AutoRemove_destroys_its_object_after_the_delay()
	{
		fjAutoRemove remove = Build<fjAutoRemove>("Smoke", r => r.delayTime = 1f);
		EngineHost.Play(0.9f);
		// A destroyed component compares false through Unity's bool conversion. True at 0.9 s and
		// false at 1.1 s shows the delay is one second.
		Assert.True(remove);
		EngineHost.Play(0.2f);
		Assert.False(remove);
	}

	[Fact]
	public void W11_AutoRotate_spins_about_world_up_by_its_amount()
	{
		fjAutoRotate rotate = Build<fjAutoRotate>("Sign", r => r.amount = 2f);
		EngineHost.Play(1f);
		// With amount 2, the y angle after one second must be 20 degrees, checked to whole
		// degrees.
		Assert.Equal(20f, rotate.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void W11_DeactivateOnStart_hides_the_object()
	{
		fjDeactivateOnStart hide = Build<fjDeactivateOnStart>("Marker", h => { });
		Assert.True(hide.gameObject.activeSelf);
		// Still active right after building, and deactivated after one step.
		EngineHost.Step();
		Assert.False(hide.gameObject.activeSelf);
	}

	[Fact]
	public void W11_DelayShowRender_toggles_the_renderer_after_each_delay()
	{
		fjDelayShowRender show = Build<fjDelayShowRender>("Hint", s => { s.rend = s.GetComponent<Renderer>(); s.nointeractionDelay = 1f; }, typeof(MeshRenderer));
		// With a delay of 1: hidden at 0.5 s, shown at 1.2 s, and hidden again at 2.3 s, after
		// another full delay.
		EngineHost.Play(0.5f);
		Assert.False(show.rend.enabled);
		EngineHost.Play(0.7f);
		Assert.True(show.rend.enabled);
		EngineHost.Play(1.1f);
		Assert.False(show.rend.enabled);
	}

	[Fact]
	public void W11_ChildrenAssignment_reparents_on_wake()
	{
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		ChildrenAssignment holder = Build<ChildrenAssignment>("Holder", h => h.children = new[] { a, b });
		// The children are already reparented when Build returns, before any step.
		Assert.Same(holder.transform, a.parent);
	}

	[Fact]
	public void W11_ForceCenterOfMass_sets_the_body_centre_after_a_frame()
	{
		Rigidbody cart = new GameObject("Cart", typeof(BoxCollider), typeof(Rigidbody)).GetComponent<Rigidbody>();
		cart.useGravity = false;
		// The ballast sits at local (0, -0.4, 0.2) under the cart. One step later the cart's
		// centre of mass equals that offset.
		fjForceCenterOfMass com = Build<fjForceCenterOfMass>("Ballast", c => { c.rb = cart; c.transform.parent = cart.transform; c.transform.localPosition = new Vector3(0, -0.4f, 0.2f); });
		EngineHost.Step();
		Assert.Equal(new Vector3(0, -0.4f, 0.2f), cart.centerOfMass);
	}

	[Fact]
	public void W11_DetacthJointOnLocY_frees_the_body_below_its_height()
	{
		Transform origin = new GameObject("Level").transform, temp = new GameObject("Hanging").transform;
		Rigidbody anchor = new GameObject("Anchor", typeof(Rigidbody)).GetComponent<Rigidbody>();
		anchor.isKinematic = true;
		fjDetacthJointOnLocY detach = Build<fjDetacthJointOnLocY>("Crate", d =>
		{
			d.transform.parent = origin;
			d.transform.position = new Vector3(0, 5, 0);
			// The crate starts at height 5 under origin, held by a fixed joint to a kinematic
			// anchor.
			d.tempParent = temp;
			d.minY = 2f;
			d.breakableJoint = d.GetComponent<FixedJoint>();
		}, typeof(BoxCollider), typeof(Rigidbody), typeof(FixedJoint));
		detach.breakableJoint.connectedBody = anchor;
		Rigidbody body = detach.GetComponent<Rigidbody>();
		EngineHost.Step();
		// After one step the crate is moved under tempParent with gravity off.
		Assert.Same(temp, detach.transform.parent);
		Assert.False(body.useGravity);

		// Moving temp down to -4 takes the crate below minY 2. Within 0.5 s the crate returns to
		// origin, gravity comes back and the joint is removed.
		temp.position = new Vector3(0, -4, 0);
		EngineHost.Play(0.5f);
		Assert.Same(origin, detach.transform.parent);
		Assert.True(body.useGravity);
		Assert.Null(detach.GetComponent<FixedJoint>());
	}

	[Fact]
	public void W11_PhysicsReplaceDetailed_swaps_in_the_detailed_prefab_on_touch()
	{
		GameObject detailed = EngineHost.BuildAsset(() => new GameObject("DetailedWall", typeof(BoxCollider)));
		fjPhysicsReplaceDetailed wall = Build<fjPhysicsReplaceDetailed>("Wall", w =>
		{
			w.replacePrefab = detailed;
			w.transform.position = new Vector3(3, 1, 0);
			w.transform.localScale = new Vector3(2, 2, 2);
		}, typeof(BoxCollider), typeof(Rigidbody));
		EngineHost.Step();
		// After waking, the wall's collider is a trigger. The ball dropped from 3 units up falls
		// into it.
		Assert.True(wall.GetComponent<Collider>().isTrigger);
		Ball(new Vector3(3, 3, 0));
		EngineHost.Play(0.5f);
		// The wall is destroyed, and a copy of the detailed prefab takes its position and scale.
		Assert.False(wall);
		GameObject replaced = GameObject.Find("DetailedWall(Clone)");
		Assert.Equal(new Vector3(3, 1, 0), replaced.transform.position);
		Assert.Equal(new Vector3(2, 2, 2), replaced.transform.localScale);
	}

	[Fact]
	public void W11_PhysicsTriggerSound_plays_once_on_the_first_touch()
	{
		fjPhysicsTriggerSound sound = Build<fjPhysicsTriggerSound>("Chime", s => { s.GetComponent<Collider>().isTrigger = true; }, typeof(BoxCollider), typeof(AudioSource));
		AudioSource audio = sound.GetComponent<AudioSource>();
		// 44100 samples at 44100 Hz make a one-second clip, so it is still playing 0.2 s after the
		// touch.
		audio.clip = AudioClip.Create("Chime", 44100, 1, 44100, false);
		Ball(new Vector3(0, 1, 0));
		EngineHost.Play(0.2f);
		Assert.True(audio.isPlaying);
		// The sound is stopped and a second ball is dropped, which must leave it silent.
		audio.Stop();
		Ball(new Vector3(0, 1, 0));
		EngineHost.Play(0.2f);
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void W11_OffsetAnimation_sets_a_random_speed()
	{
		fjOffsetAnimation offset = Build<fjOffsetAnimation>("Crowd", o => { }, typeof(Animator));
		EngineHost.Step();
		float speed = offset.GetComponent<Animator>().speed;
		// The speed is random, so only the range 0.6 to 1.4 is checked.
		Assert.InRange(speed, 0.6f, 1.4f);
	}

	[Fact]
	public void W11_TerrainNeighbour_joins_the_terrains()
	{
		Terrain left = new GameObject("West", typeof(Terrain)).GetComponent<Terrain>();
		fjTerrainNeighbour joint = Build<fjTerrainNeighbour>("Middle", n => n.LeftT = left, typeof(Terrain));
		EngineHost.Step();
		Terrain middle = joint.GetComponent<Terrain>();
		Assert.Same(left, middle.leftNeighbor);
	}

	[Fact]
	public void W11_NewPaperRenderer_shows_the_next_paper_each_run()
	{
		GameObject[] papers = { new GameObject("Paper0"), new GameObject("Paper1") };
		// Each run builds a new Papers component over the same two papers. Run 0 shows Paper0, run
		// 1 Paper1, and run 2 Paper0 again.
		for (int run = 0; run < 3; run++)
		{
			Build<fjNewPaperRenderer>("Papers", p => p.renderers = papers);
			Assert.Equal(run % 2 == 0, papers[0].activeSelf);
			Assert.Equal(run % 2 == 1, papers[1].activeSelf);
		}
	}

	[Fact]
	public void W11_DispatchActivationTrigger_sends_once_when_a_frog_enters()
	{
		// Registers the frog prefabs and adds ground, so a frog can be spawned and stand inside
		// the zone.
		FrogPrefabs.Register();
		FrogPrefabs.Ground();
		Transition target = new GameObject("Gate").AddComponent<Transition>();
		GameObject zone = new GameObject("Zone", typeof(BoxCollider));
		zone.GetComponent<BoxCollider>().isTrigger = true;
		zone.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		zone.AddComponent<fjDispatchActivationTrigger>().target = target.gameObject;
		// A plain ball in the zone must not fire the trigger. Only the frog entering sends
		// ActivateTransition, and only once.
		Ball(new Vector3(0, 1, 0));
		EngineHost.Play(0.2f);
		Assert.Equal(0, target.count);
		FrogPrefabs.Frog("Frog", Vector3.zero, 1, false);
		EngineHost.Play(1f);
		Assert.Equal(1, target.count);
	}
}
