/*
 * Draws this object's gizmo cube in GColor at its pose; scale applies twice, so GSize 2 draws a
 * 4-unit cube.
 */
using UnityEngine;

public class GizmoObject : MonoBehaviour {
	
	public Color GColor = Color.white;
	public float GSize = 1.0f;
	void OnDrawGizmos()
	{
		Matrix4x4 TRSMatrix = Matrix4x4.TRS(transform.position,transform.rotation, Vector3.one * GSize);
		Gizmos.matrix = TRSMatrix;
		Gizmos.color = GColor;
		Gizmos.DrawCube(Vector3.zero,Vector3.one *GSize);
	}
}
