// Stand-in for UnityEngine.Animator, RuntimeAnimatorController and AnimatorStateInfo: nothing is
// animated; parameters are stored and read back, the current state of a layer is the one last
// played, and the root-motion values are what the host set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		// host: the state the asset's state machine enters first (played when the controller is assigned).
		public string entryState = "";
		// host: the asset's transitions: from the animator's parameters and current state, the state to be in now (null: stay).
		public System.Func<Animator, string> transitions;
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;

		public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
	}

	public class Animator : Behaviour
	{
		sealed class LayerState { public string name = ""; }

		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly List<LayerState> layers = new List<LayerState> { new LayerState() };
		RuntimeAnimatorController controller;
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				if (value == controller) return;
				controller = value;
				if (value != null) Play(value.entryState, 0);
			}
		}
		public float speed = 1f;
		public bool applyRootMotion = true;
		public Vector3 rootPosition;
		public Quaternion rootRotation = Quaternion.identity;
		public Vector3 deltaPosition { get; private set; }
		public Quaternion deltaRotation { get; private set; } = Quaternion.identity;
		public Vector3 velocity { get { return Time.deltaTime > 0f ? deltaPosition / Time.deltaTime : Vector3.zero; } }
		public Vector3 pivotPosition { get { return transform.position; } }

		// host: sets the root motion the animation would give this frame (read by OnAnimatorMove).
		public void SetRootMotion(Vector3 deltaPosition, Quaternion deltaRotation) { this.deltaPosition = deltaPosition; this.deltaRotation = deltaRotation; }

		// Own string hash (FNV-1a); the same name always gives the same id.
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T t ? t : default(T); }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		/// <summary>
		/// Damping is ignored in this stub: the value is stored at once, unlike Unity, which moves
		/// the parameter toward it over dampTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }

		LayerState Layer(int index)
		{
			while (layers.Count <= index) layers.Add(new LayerState());
			return layers[index];
		}

		public void Play(string stateName, int layer) { Layer(layer < 0 ? 0 : layer).name = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState s = Layer(layerIndex);
			// Transitions run only when layer 0's state is read here, unlike Unity, which
			// evaluates them on each animator update.
			string next = layerIndex == 0 && controller != null && controller.transitions != null ? controller.transitions(this) : null;
			if (next != null && next != s.name) Play(next, 0);
			return new AnimatorStateInfo { stateName = s.name };
		}

		/// <summary>
		/// Bones are found by a depth-first search for a child named as the enum value, unlike
		/// Unity, which maps them through the humanoid avatar and gives null on a non-humanoid rig.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return FindBone(transform, humanBoneId.ToString()); }
		static Transform FindBone(Transform t, string name)
		{
			foreach (Transform c in t.children)
			{
				if (c.name == name) return c;
				Transform found = FindBone(c, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public enum HumanBodyBones
	{
		Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
		LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
		LeftToes, RightToes, LeftEye, RightEye, Jaw,
		LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal, LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
		LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal, LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
		LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
		RightThumbProximal, RightThumbIntermediate, RightThumbDistal, RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
		RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal, RightRingProximal, RightRingIntermediate, RightRingDistal,
		RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
		UpperChest, LastBone
	}
}
