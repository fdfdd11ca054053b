using UnityEngine;

namespace Ralmero.Math
{
    public static class MathGeneral
    {
        /// <summary>
        /// Eases from _from to _to with a smooth start and end; _t is clamped to 0..1.
        /// </summary>
        public static float Smooth(float _from, float _to, float _t)
        {
            float t = Mathf.Clamp01(_t);
            return Mathf.LerpUnclamped(_from, _to, t * t * (3f - 2f * t));
        }

        /// <summary>
        /// Eases from _from to _to, fast at first and slowing to the end; _t is clamped to 0..1.
        /// </summary>
        public static float SmoothEnd(float _from, float _to, float _t)
        {
            float t = 1f - Mathf.Clamp01(_t);
            return Mathf.LerpUnclamped(_from, _to, 1f - t * t);
        }

        /// <summary>
        /// The index _offset steps from _start in a ring of _count, e.g. IndexLoop(7, 3, 1) = 4
        /// and IndexLoop(7, 0, -1) = 6.
        /// </summary>
        public static int IndexLoop(int _count, int _start, int _offset)
        {
            int index = (_start + _offset) % _count;
            return index < 0 ? index + _count : index;
        }
    }

    public static class MathExtensions
    {
        public static Vector3 FloatToVector3(this float _value)
        {
            return new Vector3(_value, _value, _value);
        }

        public static Vector4 ConvertColorToVector4(this Color _color)
        {
            return _color;
        }

        public static Color ConvertVector4ToColor(this Vector4 _vector)
        {
            return _vector;
        }
    }
}
