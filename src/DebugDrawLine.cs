using UnityEngine;

public class DebugDrawLine : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Green 50-unit line along forward, drawn even when the object is unselected.
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 50);
    }
}
