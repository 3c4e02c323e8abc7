// Stand-in for Unity's LayerMask: the type of a field the scripts declare; nothing reads its layers.
namespace UnityEngine
{
	public struct LayerMask { }
}
