// Stand-in for the vehicle physics package's CarDamage: keeps the body meshes' shape and puts it back.
using UnityEngine;

public class CarDamage : MonoBehaviour
{
	public MeshFilter[]		meshes;

	private Vector3[][]		m_originalVertices;

	void Start ()
	{
		m_originalVertices = new Vector3[meshes.Length][];
		for (int i = 0; i < meshes.Length; i++)
			m_originalVertices[i] = (Vector3[])meshes[i].mesh.vertices.Clone();
	}

	// Puts every body mesh back to the shape it had at Start.
	public void DoBounce ()
	{
		// AIHandler calls this from OnDisable, which may come before Start.
		if (m_originalVertices == null)
			return;

		for (int i = 0; i < meshes.Length; i++)
			meshes[i].mesh.vertices = (Vector3[])m_originalVertices[i].Clone();
	}
}
