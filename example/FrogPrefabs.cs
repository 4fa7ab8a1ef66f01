// The engine assets the frog needs, built in code as the host's part: prefabs are engine assets,
// so this builds the objects and Inspector values the "frogs/FrogSystem" prefab, the path finding
// assistant, the sound prefabs and the controller manager would hold, and registers them under
// their Resources paths. Art and sound are blank placeholders. The example and the tests use it.
using System;
using RootMotion.FinalIK;
using UnityEngine;

public static class FrogPrefabs
{
	public static void Register()
	{
		EngineHost.RegisterPrefab("world/controls/fjControllerManager", () => new GameObject("fjControllerManager", typeof(fjButtonControls)));
		EngineHost.RegisterPrefab("frogs/FrogSystem", BuildFrogSystem);
		EngineHost.RegisterPrefab("frogs/pathfinding/NPCPathFindingAssistant", () => new GameObject("NPCPathFindingAssistant", typeof(fjPathFindingProxy)));
		EngineHost.RegisterPrefab("frogs/sounds/_FrogSounds_3D", () => new GameObject("_FrogSounds_3D", typeof(AudioSource)));
		EngineHost.RegisterPrefab("frogs/sounds/_FrogSounds_2D", () => new GameObject("_FrogSounds_2D", typeof(AudioSource)));
	}

	/// <summary>A scene's ground: a wide static box whose top is at y = 0.</summary>
	public static GameObject Ground()
	{
		GameObject ground = new GameObject("Ground", typeof(BoxCollider));
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.transform.localScale = new Vector3(200, 1, 200);
		return ground;
	}

	/// <summary>A frog as a scene holds it: fjFrogData with its Inspector values, woken once they are set.</summary>
	public static fjFrogData Frog(string name, Vector3 position, int playerNum, bool isNPC, float scale = 1f)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		fjFrogData data = go.AddComponent<fjFrogData>();
		data.playerNum = playerNum;
		data.cameraReference = playerNum;
		data.isNPC = isNPC;
		data.frogScale = scale;
		data.useSunshine = false;
		go.SetActive(true);
		return data;
	}

	/// <summary>A child object with its components, at a local position under its parent.</summary>
	public static GameObject Child(GameObject parent, string name, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static RuntimeAnimatorController Controller(string state)
	{
		// Grounded while the animator is told the frog is on the ground, else the jump state.
		return new RuntimeAnimatorController { entryState = state, transitions = a => state != "Grounded" ? state : a.GetBool("OnGround") ? "Grounded" : "Jumping" };
	}

	static GameObject BuildFrogSystem()
	{
		int avatar = LayerMask.NameToLayer("Avatar");
		int ragdollLayer = LayerMask.NameToLayer("Ragdoll");
		int notFrog = ~(1 << avatar | 1 << ragdollLayer | 1 << LayerMask.NameToLayer("RagdollDeactivated") | 1 << LayerMask.NameToLayer("Ignore Raycast"));

		GameObject root = new GameObject("FrogSystem", typeof(fjFrogSystem), typeof(fjFrogCustomizer));
		fjFrogSystem system = root.GetComponent<fjFrogSystem>();

		// The character: capsule body with its feet at the object's origin.
		GameObject body = Child(root, "PlayerController", Vector3.zero, typeof(Rigidbody), typeof(CapsuleCollider), typeof(fjCharacterRagdollFrog),
			typeof(fjCharacterInteraction), typeof(fjFrogSoundPlayer), typeof(fjFrogHandScanner), typeof(fjCombatController));
		body.layer = avatar;
		Rigidbody rb = body.GetComponent<Rigidbody>();
		rb.mass = 80;
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		CapsuleCollider capsule = body.GetComponent<CapsuleCollider>();
		capsule.height = 1.25f;
		capsule.radius = 0.3f;
		capsule.center = new Vector3(0, 0.625f, 0);
		fjCharacterRagdollFrog character = body.GetComponent<fjCharacterRagdollFrog>();
		character.advancedSettings = new AdvancedSettings();
		character.groundLayers = notFrog;
		character.zeroFrictionMaterial = new PhysicMaterial { dynamicFriction = 0, staticFriction = 0 };
		character.highFrictionMaterial = new PhysicMaterial { dynamicFriction = 1, staticFriction = 1 };
		fjCharacterInteraction interaction = body.GetComponent<fjCharacterInteraction>();
		interaction.pickupLayers = notFrog;
		interaction.punchableLayers = LayerMask.GetMask("Default", "Avatar", "Ragdoll", "MovableSmall", "MovableMedium", "MovableLarge");
		interaction.frogInteractionLayer = LayerMask.GetMask("FrogInteraction");
		body.GetComponent<fjFrogHandScanner>().touchLayers = notFrog;

		GameObject bumper = Child(body, "CharacterBumper", new Vector3(0, 0.6f, 0.2f), typeof(Rigidbody), typeof(SphereCollider), typeof(fjCharacterBumper));
		bumper.layer = avatar;
		bumper.GetComponent<SphereCollider>().radius = 0.3f;
		bumper.GetComponent<fjCharacterBumper>().blockLayers = notFrog;

		// The animated frog: animator, IK and the bones the ragdoll follows.
		GameObject anim = Child(body, "Animation", Vector3.zero, typeof(Animator), typeof(fjCharacterAnimationFrog),
			typeof(FullBodyBipedIK), typeof(LookAtIK), typeof(AimIK), typeof(GrounderFBBIK));
		fjCharacterAnimationFrog animation = anim.GetComponent<fjCharacterAnimationFrog>();
		animation.groundedRunController = Controller("Grounded");
		animation.strafeController = Controller("Grounded");
		animation.ragdollController = Controller("Ragdoll");
		animation.letAnimatorMove = false;
		anim.GetComponent<Animator>().runtimeAnimatorController = animation.groundedRunController;
		GameObject avatarSkin = Child(anim, "AvatarSkin", Vector3.zero, typeof(SkinnedMeshRenderer));
		GameObject hips = Child(anim, "Hips", new Vector3(0, 0.6f, 0));
		GameObject head = Child(hips, "Head", new Vector3(0, 0.5f, 0.1f));
		GameObject[] bones = {
			Child(hips, "LeftUpperLeg", new Vector3(-0.15f, -0.3f, 0)), Child(hips, "RightUpperLeg", new Vector3(0.15f, -0.3f, 0)),
			Child(hips, "LeftUpperArm", new Vector3(-0.25f, 0.3f, 0)), Child(hips, "RightUpperArm", new Vector3(0.25f, 0.3f, 0)) };

		GameObject focus = Child(body, "CameraFocus", new Vector3(0, 1.6f, 0), typeof(fjCameraFocusTarget));

		// The points a carried gun is held and aimed at, before the chest.
		fjExoSkeleton exo = Child(body, "ExoSkeleton", Vector3.zero, typeof(fjExoSkeleton)).GetComponent<fjExoSkeleton>();
		exo.holdPosition = Child(exo.gameObject, "HoldPosition", new Vector3(0.3f, 1, 0.5f)).transform;
		exo.aimPosition = Child(exo.gameObject, "AimPosition", new Vector3(0.3f, 1, 0.5f)).transform;

		// The ragdoll: one kinematic limb per bone, under and jointed to the pelvis.
		GameObject ragdoll = Child(root, "Ragdoll", Vector3.zero, typeof(fjRagdollController));
		fjRagdollController rc = ragdoll.GetComponent<fjRagdollController>();
		rc.animationParent = anim;
		rc.touchLayers = notFrog;
		rc.jumpLayers = notFrog;
		rc.avatarSkin = avatarSkin;
		rc.ragdollSkin = Child(ragdoll, "RagdollSkin", Vector3.zero, typeof(SkinnedMeshRenderer));
		rc.ragdollSkin.GetComponent<Renderer>().sharedMaterial = new Material((Shader)null);
		// What the frog looks at: the avatar focus target.
		rc.lookAtTarget = Child(ragdoll, "LookAtTarget", new Vector3(0, 1.6f, 10), typeof(fjAvatarFocusTarget)).transform;
		rc.lastLHandTargetPosition = Child(ragdoll, "LeftHandTarget", Vector3.zero).transform;
		rc.lastRHandTargetPosition = Child(ragdoll, "RightHandTarget", Vector3.zero).transform;
		fjRagdollLimbUnit pelvis = Limb(ragdoll, "Pelvis", hips, HumanBodyBones.Hips, null, ragdollLayer);
		rc.rootLimb = pelvis;
		rc.centerBody = pelvis;
		rc.headLimb = Limb(ragdoll, "HeadLimb", head, HumanBodyBones.Head, pelvis, ragdollLayer);
		rc.legLimbs = new[] { Limb(ragdoll, "LeftLeg", bones[0], HumanBodyBones.LeftUpperLeg, pelvis, ragdollLayer), Limb(ragdoll, "RightLeg", bones[1], HumanBodyBones.RightUpperLeg, pelvis, ragdollLayer) };
		rc.leftArmLimbs = new[] { Limb(ragdoll, "LeftArm", bones[2], HumanBodyBones.LeftUpperArm, pelvis, ragdollLayer) };
		rc.rightArmLimbs = new[] { Limb(ragdoll, "RightArm", bones[3], HumanBodyBones.RightUpperArm, pelvis, ragdollLayer) };
		rc.fartTransform = pelvis.transform;
		rc.eyeCenter = rc.headLimb.transform;

		// The bulb over the head while the frog senses something.
		fjLightBulb bulb = Child(root, "LightBulb", Vector3.zero, typeof(fjLightBulb)).GetComponent<fjLightBulb>();
		bulb.asset = Child(bulb.gameObject, "Bulb", Vector3.zero);
		bulb.targetBody = rc.headLimb.transform;

		// The skin's look: one mesh per player, then the NPC and pixel frogs' four.
		fjFrogCustomizer customizer = root.GetComponent<fjFrogCustomizer>();
		customizer.meshes = new Mesh[8];
		for (int i = 0; i < customizer.meshes.Length; i++) customizer.meshes[i] = new Mesh();
		customizer.frogRenderer = rc.ragdollSkin.GetComponent<SkinnedMeshRenderer>();
		customizer.avatarRenderer = avatarSkin.GetComponent<SkinnedMeshRenderer>();
		customizer.head = head.transform;
		customizer.body = hips.transform;

		// The player's camera, orbiting the focus point.
		GameObject camera = Child(root, "FollowCamera", new Vector3(0, 3, -6), typeof(Camera), typeof(fjSplitScreenCamera), typeof(fjFollowCamera));
		camera.GetComponent<fjSplitScreenCamera>().myCamera = camera.GetComponent<Camera>();
		fjFollowCamera follow = camera.GetComponent<fjFollowCamera>();
		follow.lookAtTransform = focus.transform;
		follow.cameraWallLayers = notFrog;
		follow.useLateUpdate = true;

		system.fAnimation = animation;
		system.fRagdoll = rc;
		system.fCharacter = character;
		system.followCamera = follow;
		system.cameraFocus = focus.GetComponent<fjCameraFocusTarget>();
		system.exoSkeleton = exo;
		return root;
	}

	static fjRagdollLimbUnit Limb(GameObject ragdoll, string name, GameObject bone, HumanBodyBones boneId, fjRagdollLimbUnit parent, int layer)
	{
		GameObject go = Child(parent != null ? parent.gameObject : ragdoll, name, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(fjRagdollLimbUnit));
		go.transform.position = bone.transform.position;
		go.layer = layer;
		go.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.25f);
		Rigidbody rb = go.GetComponent<Rigidbody>();
		rb.mass = 5;
		rb.isKinematic = true;
		if (parent != null) go.AddComponent<CharacterJoint>().connectedBody = parent.GetComponent<Rigidbody>();
		fjRagdollLimbUnit limb = go.GetComponent<fjRagdollLimbUnit>();
		limb.bone = bone.transform;
		limb.boneId = boneId;
		return limb;
	}
}
