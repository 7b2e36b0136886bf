/*
 * Turns a screen position into a world position through Camera.main, either at a set depth or
 * where a 3D physics ray hits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalmeTec.Utils
{
    public class UtilsMouseInput
    {
        public static Vector3 GetMousePosition(float mouseX, float mouseY, float cameraDistance)
        {
            // cameraDistance becomes the z of the screen point, which is the distance in front of
            // the camera.
            return Camera.main.ScreenToWorldPoint(new Vector3(mouseX, mouseY, cameraDistance));
        }

        public static Vector3 GetMouseWorldPosition(float mouseX, float mouseY)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(mouseX, mouseY));

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                return hit.point;
            }
            else
            {
                // Handle the case when the ray doesn't hit any collider
                return Vector3.zero;
            }
        }
    }

}
