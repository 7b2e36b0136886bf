using UnityEngine;

/// <summary>
/// The box the AI lives in, given by two opposite corners. Gives random positions for spawning
/// and patrolling.
/// </summary>
public class WorldBounds : MonoBehaviour
{
    /** One corner of the box */
    [SerializeField] private Vector3 minCorner;

    /** The opposite corner of the box */
    [SerializeField] private Vector3 maxCorner;

    /** How many random points are tried before giving up */
    [SerializeField] private int maxTries = 30;

    /** How far from the player a position from getValidPositionAndMaintainDistance must be */
    [SerializeField] private float minDistanceFromPlayer = 30f;

    /// <summary>
    /// A random point in the box from min to max that the camera, when given, does not have in
    /// view. Vector3.zero when no such point was found in maxTries tries.
    /// </summary>
    public Vector3 getValidPosition(Vector3 min, Vector3 max, Camera camera)
    {
        for (int i = 0; i < maxTries; i++)
        {
            Vector3 position = getRandomPositionInBox(min, max);
            if (camera == null || !isInView(camera, position)) return position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// A random point in the whole bounds at least minDistanceFromPlayer from the player.
    /// Vector3.zero when no such point was found in maxTries tries.
    /// </summary>
    public Vector3 getValidPositionAndMaintainDistance(Vector3 player)
    {
        for (int i = 0; i < maxTries; i++)
        {
            Vector3 position = getRandomPosition();
            if (Vector3.Distance(position, player) >= minDistanceFromPlayer) return position;
        }
        return Vector3.zero;
    }

    /** A random point in the whole bounds */
    public Vector3 getRandomPosition()
    {
        return getRandomPositionInBox(minCorner, maxCorner);
    }

    private Vector3 getRandomPositionInBox(Vector3 min, Vector3 max)
    {
        return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
    }

    /** Whether the point is in front of the camera and inside its view */
    private bool isInView(Camera camera, Vector3 position)
    {
        Vector3 viewport = camera.WorldToViewportPoint(position);
        return viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
    }
}
