/*
 * A component that also runs in the editor and offers a mesh-taking method.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HouseCreator : MonoBehaviour 
{
    public void UnwrapMesh(Mesh inMesh)
    {
	}
}
