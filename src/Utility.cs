using System.Globalization;
using UnityEngine;

namespace NordeTix
{
    public static class Interpolation
    {
        /// <summary>
        /// (1-t)²a + 2(1-t)t·b + t²c: starts at a, ends at c, pulled toward b.
        /// </summary>
        public static float BezierQuadratic(float a, float b, float c, float t)
        {
            float u = 1f - t;
            return u * u * a + 2f * u * t * b + t * t * c;
        }

        public static Vector3 BezierQuadratic(Vector3 a, Vector3 b, Vector3 c, float t)
        {
            float u = 1f - t;
            return a * (u * u) + b * (2f * u * t) + c * (t * t);
        }
    }

    public static class BuildInfo
    {
        public static bool IsEditor()
        {
            return Application.isEditor;
        }
    }

    public static class Utility
    {
        /// <summary>
        /// Groups thousands with commas, e.g. 1500 gives "1,500"; withPlusSign puts "+" before a
        /// positive number.
        /// </summary>
        public static string NumberToStringWithSeparator(int number, bool withPlusSign)
        {
            string text = number.ToString("#,0", CultureInfo.InvariantCulture);
            return withPlusSign && number > 0 ? "+" + text : text;
        }
    }
}
