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

        /// <summary>
        /// The part of a circle cut into _partNum equal parts that the angle (degrees, clockwise
        /// from 0) falls in; part 0 is centred on 0, so with 8 parts it covers -22.5 to 22.5.
        /// </summary>
        public static int GetCirclePartWithAngleNo(int _partNum, float _angle)
        {
            float partAngle = 360f / _partNum;
            float angle = (_angle + partAngle / 2f) % 360f;
            if (angle < 0)
            {
                angle += 360f;
            }
            return Mathf.Min(_partNum - 1, (int)(angle / partAngle));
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
