// Stand-in for UnityEngine.TextMesh: 3D text held as data (nothing is drawn).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}
}
