/*
 * Holds a reference to an AIHandler and does nothing when collisions happen.
 */
using UnityEngine;

public class AICrashHandler : MonoBehaviour
{
    public AIHandler SelfAIHandler;

    void OnCollisionEnter(Collision Obj)
    {
    }
}
