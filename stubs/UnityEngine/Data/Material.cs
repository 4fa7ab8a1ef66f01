// Stand-in for UnityEngine.Material and Shader: a material is its shader and a table of named
// values (colours, floats, texture offsets and scales) set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Shader() { EngineHost.onReset += () => found.Clear(); }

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
			values["_Color"] = Color.white;
			values["_MainTex"] = null;
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var p in source.values) values[p.Key] = p.Value;
		}

		internal virtual Material Copy() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST.scale", Vector2.one); } set { values["_MainTex_ST.scale"] = value; } }

		T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T t ? t : fallback; }

		public bool HasProperty(string name) { return values.ContainsKey(name); }
		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
	}
}
