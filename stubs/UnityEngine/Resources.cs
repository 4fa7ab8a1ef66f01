// Stand-in for UnityEngine.Resources and TextAsset: Load gives a TextAsset from Resources/<path>.json
// or .txt beside the built assembly, or the prefab the host registered under that path, else null.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (!typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
			{
				GameObject prefab = EngineHost.LoadPrefab(path);
				if (prefab != null)
				{
					if (type.IsInstanceOfType(prefab)) return prefab;
					return prefab.GetComponent(type);
				}
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}
}
