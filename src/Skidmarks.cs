/*
 * Builds one mesh of skid strips from a ring buffer of mark sections. AddSkidMark writes a section
 * into slot count modulo maxMarks and returns that count. A caller passes the previous return
 * value to extend a strip, or -1 to start a new one. LateUpdate rebuilds the mesh only after new
 * marks arrive, drawing a quad from each section back to a predecessor that has not been
 * overwritten, faded by age.
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	public int		maxMarks     = 256;
	public float	groundOffset = 0.02f;
	public float	minDistance  = 0.1f;

	int				indexShift = 0;
	/// <summary>
	/// Total marks ever added, which grows past maxMarks, so slots are taken modulo maxMarks.
	/// </summary>
	int				numMarks   = 0;
	markSection[]	skidmarks;
	bool			updated    = false;

	/// <summary>
	/// posl and posr are the strip edges. lastIndex is the running index of the previous section,
	/// or -1 at a strip start.
	/// </summary>
	class markSection
	{
		public Vector3	pos        = Vector3.zero;
		public Vector3	normal     = Vector3.zero;
		public Vector4	tangent    = Vector4.zero;
		public Vector3	posl       = Vector3.zero;
		public Vector3	posr       = Vector3.zero;
		public float	intensity;
		public int		lastIndex;
	}

	// ============================================================
	// AWAKE
	// ============================================================
	void Awake ()
	{
		// create vertice array
		skidmarks = new markSection[maxMarks];
		for( int i=0; i<maxMarks; ++i )
		{
			skidmarks[i] = new markSection();
		}
		
		// create mesh object
		MeshFilter MF = GetComponent<MeshFilter>();
		if( MF.mesh == null )
		{
			MF.mesh = new Mesh();
		}
	}
	
	// ============================================================
	// Add Skidmark
	// ============================================================
	public int AddSkidMark ( Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex )
	{		
		// Intensity is capped at 1. A negative value stores nothing and returns -1, which a caller
		// can pass back to start a new strip.
		if( intensity > 1.0f )
			intensity = 1.0f;
		if( intensity < 0 )
			return -1;

		markSection markO = skidmarks[ numMarks % maxMarks ];
		// Lifted along the normal by groundOffset so the strip sits just above the surface.
		markO.pos = pos + normal * groundOffset;
		markO.normal = normal;
		markO.intensity = intensity;
		markO.lastIndex = lastIndex;

		if( lastIndex != -1 )
		{
			markSection markOLast = skidmarks[ lastIndex % maxMarks ];
			Vector3 dir = markO.pos - markOLast.pos;
			
			// The edge direction is perpendicular to both the travel direction and the normal,
			// with the width split evenly on either side.
			Vector3 side = Vector3.Cross( dir, normal).normalized;
			markO.posl = markO.pos + side * width * 0.5f;
			markO.posr = markO.pos - side * width * 0.5f;
			markO.tangent = new Vector4( side.x, side.y, side.z, 1 );

			// A strip start has no direction of its own, so it takes its edges and tangent from
			// the second section.
			if( markOLast.lastIndex == -1 )
			{
				markOLast.tangent = markO.tangent;
				markOLast.posl = markOLast.pos + side * width * 0.5f;
				markOLast.posr = markOLast.pos - side * width * 0.5f;
			}
		}

		++numMarks;
		updated = true;
		return numMarks - 1;
	}

	// ============================================================
	// LATE UPDATE
	// ============================================================
	void LateUpdate ()
	{
		if( updated == false )
			return;
		updated = false;

		MeshFilter MF = GetComponent<MeshFilter>();
		Mesh mesh = MF.mesh;
		mesh.Clear();

		int activeVertices = 0;
		int index = 0;
		// The first pass counts drawable sections so the arrays can be sized. Before the buffer
		// wraps, only filled slots are visited.
		for( int j=0; j<numMarks && j<maxMarks; ++j )
		{
			// The predecessor must be newer than numMarks - maxMarks, otherwise its slot may
			// already hold a newer mark.
			if( skidmarks[j].lastIndex != -1 && skidmarks[j].lastIndex > numMarks - maxMarks )
			{
				++activeVertices;
			}
		}

		Vector3[] vertices = new Vector3[ activeVertices * 4 ];
		Vector3[] normals = new Vector3[ activeVertices * 4 ];
		Vector4[] tangents = new Vector4[ activeVertices * 4 ];
		Color[] colors = new Color[ activeVertices * 4 ];
		Vector2[] uvs = new Vector2[ activeVertices * 4 ];
		int[] triangles = new int[ activeVertices * 6 ];

		activeVertices = 0;
		for( int i=0; i<numMarks && i<maxMarks; ++i )
		{
			if( skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks )
			{
				markSection markO = skidmarks[i];
				markSection markOLast = skidmarks[ markO.lastIndex % maxMarks];

				vertices[activeVertices * 4 + 0] = markOLast.posl;
				vertices[activeVertices * 4 + 1] = markOLast.posr;
				vertices[activeVertices * 4 + 2] = markO.posl;
				vertices[activeVertices * 4 + 3] = markO.posr;
				
				normals[activeVertices * 4 + 0] = markOLast.normal;
				normals[activeVertices * 4 + 1] = markOLast.normal;
				normals[activeVertices * 4 + 2] = markO.normal;
				normals[activeVertices * 4 + 3] = markO.normal;
				
				tangents[activeVertices * 4 + 0] = markOLast.tangent;
				tangents[activeVertices * 4 + 1] = markOLast.tangent;
				tangents[activeVertices * 4 + 2] = markO.tangent;
				tangents[activeVertices * 4 + 3] = markO.tangent;
				
				// Alpha fades with the predecessor's age, from 0 at the oldest kept index to 1
				// from halfway on. With maxMarks 256 and numMarks 1000, lastIndex 808 gives 0.5.
				float fade = Mathf.InverseLerp( numMarks - maxMarks, numMarks - (maxMarks/2), markO.lastIndex );

				colors[activeVertices * 4 + 0] = new Color( 0, 0, 0, markOLast.intensity * fade );
				colors[activeVertices * 4 + 1] = new Color( 0, 0, 0, markOLast.intensity * fade );
				colors[activeVertices * 4 + 2] = new Color( 0, 0, 0, markO.intensity * fade );
				colors[activeVertices * 4 + 3] = new Color( 0, 0, 0, markO.intensity * fade );
				
				uvs[activeVertices * 4 + 0] = new Vector2( 0, 0 );
				uvs[activeVertices * 4 + 1] = new Vector2( 1, 0 );
				uvs[activeVertices * 4 + 2] = new Vector2( 0, 1 );
				uvs[activeVertices * 4 + 3] = new Vector2( 1, 1 );

				// Two triangles per quad, 0-2-1 and 2-3-1, in that winding.
				triangles[activeVertices * 6 + 0] = activeVertices * 4 + 0;
				triangles[activeVertices * 6 + 2] = activeVertices * 4 + 1;
				triangles[activeVertices * 6 + 1] = activeVertices * 4 + 2;
				triangles[activeVertices * 6 + 3] = activeVertices * 4 + 2;
				triangles[activeVertices * 6 + 5] = activeVertices * 4 + 1;
				triangles[activeVertices * 6 + 4] = activeVertices * 4 + 3;

				++activeVertices;
			}
		}

		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uvs;
	}
}
