// Stand-in for UnityEngine.ProceduralMaterial (a Substance material), ProceduralPropertyDescription
// and ProceduralPropertyType: named procedural values stored and read back; the descriptions are
// those the asset declares, set by the host; rebuilding textures does nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ProceduralPropertyType { Boolean = 0, Float = 1, Vector2 = 2, Vector3 = 3, Vector4 = 4, Color3 = 5, Color4 = 6, Enum = 7, Texture = 8 }

	public sealed class ProceduralPropertyDescription
	{
		public string name = "";
		public string label = "";
		public string group = "";
		public ProceduralPropertyType type;
		public bool hasRange;
		public float minimum;
		public float maximum;
		public float step;
		public string[] enumOptions = new string[0];
	}

	public sealed class ProceduralMaterial : Material
	{
		ProceduralPropertyDescription[] descriptions = new ProceduralPropertyDescription[0];
		readonly Dictionary<string, object> procedural = new Dictionary<string, object>();

		// host: a Substance material as the asset would load it.
		public ProceduralMaterial(string name) : base(Shader.Find("Substance")) { this.name = name; }
		ProceduralMaterial(ProceduralMaterial source) : base(source)
		{
			descriptions = source.descriptions;
			foreach (var p in source.procedural) procedural[p.Key] = p.Value;
		}
		internal override Material Copy() { return new ProceduralMaterial(this); }

		// host: the property descriptions the Substance asset declares.
		public void SetPropertyDescriptions(ProceduralPropertyDescription[] value) { descriptions = value ?? new ProceduralPropertyDescription[0]; }
		public ProceduralPropertyDescription[] GetProceduralPropertyDescriptions() { return (ProceduralPropertyDescription[])descriptions.Clone(); }
		public bool HasProceduralProperty(string inputName) { return System.Array.Exists(descriptions, d => d.name == inputName); }

		T Get<T>(string key) { object v; return procedural.TryGetValue(key, out v) && v is T t ? t : default(T); }
		public bool GetProceduralBoolean(string inputName) { return Get<bool>(inputName); }
		public void SetProceduralBoolean(string inputName, bool value) { procedural[inputName] = value; }
		public float GetProceduralFloat(string inputName) { return Get<float>(inputName); }
		public void SetProceduralFloat(string inputName, float value) { procedural[inputName] = value; }
		public Vector4 GetProceduralVector(string inputName) { return Get<Vector4>(inputName); }
		public void SetProceduralVector(string inputName, Vector4 value) { procedural[inputName] = value; }
		public Color GetProceduralColor(string inputName) { return Get<Color>(inputName); }
		public void SetProceduralColor(string inputName, Color value) { procedural[inputName] = value; }
		public int GetProceduralEnum(string inputName) { return Get<int>(inputName); }
		public void SetProceduralEnum(string inputName, int value) { procedural[inputName] = value; }

		/// <summary>
		/// Always false, and the two rebuild calls below do nothing, because no textures are
		/// generated; in Unity a rebuild starts Substance texture generation and isProcessing is
		/// true while it runs.
		/// </summary>
		public bool isProcessing { get { return false; } }
		public void RebuildTextures() { }
		public void RebuildTexturesImmediately() { }
	}
}
