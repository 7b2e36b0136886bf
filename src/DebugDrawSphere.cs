/*
 * Editor gizmo: a red sphere of radius 0.05 at the object's position.
 */
using UnityEngine;

public class DebugDrawSphere : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, .05f);
    }
}
