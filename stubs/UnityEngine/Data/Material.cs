// Stand-in for UnityEngine.Material and Shader: a material is its shader and a table of named
// values (texture offsets) set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Shader() { EngineHost.onReset += () => found.Clear(); }

		/// <summary>
		/// Any name gives a Shader, made on first use and kept until the host resets, so this never
		/// returns null; Unity's Shader.Find returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Shader shader;
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var p in source.values) values[p.Key] = p.Value;
		}

		internal virtual Material Copy() { return new Material(this); }

		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T t ? t : fallback; }

		public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
	}
}
