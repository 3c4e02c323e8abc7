/*
 * A component that also runs in the editor and offers a mesh-taking method.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadCreator : MonoBehaviour 
{
    public void UnwrapMesh(Mesh inMesh)
    {
	}
}
