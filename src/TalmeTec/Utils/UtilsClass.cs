/*
 * Static helpers that create a TextMesh label as a child object, and convert a Vector2 to and from
 * a 1x2 float array.
 */
using System;
using UnityEngine;

namespace TalmeTec.Utils {
    /*
     * Utilities - Class
     * */
    public static class UtilsClass {

        // Create Text in the World
        public static TextMesh CreateWorldText(Transform parent, string text, Vector3 localPosition, int fontSize, Color color, TextAnchor textAnchor, TextAlignment textAlignment, int sortingOrder = 0) {
            GameObject gameObject = new GameObject("World_Text", typeof(TextMesh));
            Transform transform = gameObject.transform;
            // Passing false keeps the local values, so the localPosition set below is relative to
            // parent.
            transform.SetParent(parent, false);
            transform.localPosition = localPosition;
            TextMesh textMesh = gameObject.GetComponent<TextMesh>();
            textMesh.anchor = textAnchor;
            textMesh.alignment = textAlignment;
            textMesh.text = text;
            textMesh.fontSize = fontSize;
            textMesh.color = color;
            // TextMesh brings its own MeshRenderer, whose sortingOrder sets draw order against
            // other renderers in the same sorting layer.
            textMesh.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
            return textMesh;
        }

        public static float[,] ConvertVector2ToFloatArray(this Vector2 vector)
        {
            // (3,4) becomes {{3,4}}, the only shape ConvertFloatArrayToVector2 accepts.
            float[,] array = new float[1, 2]; 
            array[0, 0] = vector.x;
            array[0, 1] = vector.y;
            return array;
        }

        public static Vector2 ConvertFloatArrayToVector2(float[,] array)
        {
            // Any other shape, such as [2,1], throws instead of guessing the layout.
            if (array.GetLength(0) != 1 || array.GetLength(1) != 2)
            {
                throw new ArgumentException("Array must be of size [1, 2]");
            }

            float x = array[0, 0];
            float y = array[0, 1];

            return new Vector2(x, y);
        }

    }

}
