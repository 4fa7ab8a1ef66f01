// Stand-in for UnityEngine.LayerMask: a bit mask of layers, with names looked up in the fixed layer
// table of the game's project settings (Unity's built-in layers and those fjCameraLayers names).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] layerNames = new string[32];
		static LayerMask()
		{
			string[] table = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"Avatar", "Ragdoll", "Terrain", "Building", "BuildingDetailed", "PixelWorld", "BuildingNoCamera",
				"MovableSmall", "MovableMedium", "MovableLarge", "RestrictCameraOnly", "ExtraCollision", "Mechanics",
				"FrogInteraction", "ParticlePhysics", "RagdollDeactivated", "alpha", "beta", "gamma" };
			System.Array.Copy(table, layerNames, table.Length);
		}

		int mask;
		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

		public static int NameToLayer(string layerName) { return System.Array.IndexOf(layerNames, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
