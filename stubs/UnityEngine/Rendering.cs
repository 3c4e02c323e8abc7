// Stand-in for Unity's rendering types; they hold values only (nothing is drawn). Part of the engine stand-in; Unity
// is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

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
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

	public class LineRenderer : Renderer
	{
		public List<Vector3> positions = new List<Vector3>();
		public float startWidth;
		public float endWidth;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		public void SetVertexCount(int count)
		{
			while (positions.Count < count) positions.Add(Vector3.zero);
			if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.SceneObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.isActiveAndEnabled && go.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}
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

	public sealed class Animation : Behaviour
	{
		string playing = string.Empty;

		public bool IsPlaying(string clipName) { return playing == clipName; }
		public void CrossFade(string clipName) { playing = clipName; }
		public void CrossFade(string clipName, float fadeLength) { playing = clipName; }

		/// <summary>Queued clips wait behind the playing one; the playing clip stays.</summary>
		public void CrossFadeQueued(string clipName, float fadeLength, QueueMode queue = QueueMode.CompleteOthers)
		{
			if (queue == QueueMode.PlayNow || playing == string.Empty) playing = clipName;
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Host hook: clips are assets the host makes.</summary>
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Play keeps isPlaying and prints the clip, as the speaker would play it.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			Debug.Log("[Sound] " + (clip != null ? clip.name : "(no clip)") + " on " + gameObject.name + " volume " + volume);
		}

		public void Stop() { playing = false; }
	}
}
