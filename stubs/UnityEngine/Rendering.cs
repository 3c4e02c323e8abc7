// Stand-in for Unity's rendering types; they hold values only (nothing is drawn). Part of the engine stand-in; Unity
// is not rebuilt.

namespace UnityEngine
{
	public class Material : Object
	{
		/// <summary>Host hook: materials are assets the host makes.</summary>
		public Material(string name) { this.name = name; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	/// <summary>Nothing is drawn, so the line keeps neither its width nor its points.</summary>
	public class LineRenderer : Renderer
	{
		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public class TextMesh : Component { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		/// <summary>Nothing is drawn.</summary>
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public enum QueueMode { CompleteOthers, PlayNow }

	/// <summary>Nothing is played, so no clip is kept.</summary>
	public sealed class Animation : Behaviour
	{
		public void CrossFade(string clipName) { }
		public void CrossFadeQueued(string clipName, float fadeLength, QueueMode queue = QueueMode.CompleteOthers) { }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Host hook: clips are assets the host makes.</summary>
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Play prints the clip, as the speaker would play it.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		public void Play()
		{
			Debug.Log("[Sound] " + (clip != null ? clip.name : "(no clip)") + " on " + gameObject.name + " volume " + volume);
		}
	}
}
