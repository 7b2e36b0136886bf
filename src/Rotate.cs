/*
 * Spins the object about its local Y axis at speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField]
    private float speed = 20f;

    void Update()
    {
        transform.Rotate(new Vector3(0f, speed * Time.deltaTime, 0f));
    }
}
