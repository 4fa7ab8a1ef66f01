// Stand-in for UnityEngine.Camera: view settings held as data; Camera.main is the first enabled
// camera tagged "MainCamera"; the screen/viewport/world conversions are computed for real from
// the transform, field of view (or orthographic size), the camera rect and Screen's size.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public bool useOcclusionCulling = true;
		internal float[] cullDistances = new float[32];
		internal Rect viewRect = new Rect(0f, 0f, 1f, 1f);

		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set { cullDistances = new float[32]; if (value != null) System.Array.Copy(value, cullDistances, System.Math.Min(32, value.Length)); }
		}

		public Rect rect
		{
			get { return viewRect; }
			set { viewRect = Rect.MinMaxRect(Mathf.Clamp01(value.xMin), Mathf.Clamp01(value.yMin), Mathf.Clamp01(value.xMax), Mathf.Clamp01(value.yMax)); }
		}
		public Rect pixelRect
		{
			get { return new Rect(viewRect.x * Screen.width, viewRect.y * Screen.height, viewRect.width * Screen.width, viewRect.height * Screen.height); }
		}
		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
		}

		static IEnumerable<Camera> Enabled()
		{
			return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled);
		}
		public static Camera main { get { return Enabled().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		// The camera whose render messages the player loop is sending; null outside them.
		internal static Camera rendering;
		public static Camera current { get { return rendering; } }

		/// <summary>Whether this camera would draw the renderer: its layer is in the mask and the middle of its bounds is in view.</summary>
		internal bool Sees(Renderer r)
		{
			Vector3 v = WorldToViewportPoint(r.bounds.center);
			return (cullingMask & 1 << r.gameObject.layer) != 0 && v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		// ---- conversions: view space has x right, y up, z forward (distance in front) -------------
		Vector3 ToView(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromView(Vector3 view) { return transform.position + transform.rotation * view; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			float h = HalfHeightAt(v.z), w = h * aspect;
			return new Vector3(0.5f + 0.5f * v.x / w, 0.5f + 0.5f * v.y / h, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeightAt(position.z), w = h * aspect;
			return FromView(new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z));
		}
		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
