using UnityEngine;

namespace Ralmero.Math
{
    public static class VectorCollection
    {
        /// <summary>
        /// A copy of _src with the given components replaced; a component passed as -1 keeps the
        /// value of _src.
        /// </summary>
        public static Vector3 CreateVector(Vector3 _src, float _x, float _y, float _z)
        {
            return new Vector3(_x == -1 ? _src.x : _x, _y == -1 ? _src.y : _y, _z == -1 ? _src.z : _z);
        }

        public static Vector3 Abs(Vector3 _v)
        {
            return new Vector3(Mathf.Abs(_v.x), Mathf.Abs(_v.y), Mathf.Abs(_v.z));
        }

        /// <summary>
        /// Whether _pos lies inside the box spanned by _min and _max, edges included.
        /// </summary>
        public static bool IsInArea(Vector2 _min, Vector2 _max, Vector2 _pos)
        {
            return _pos.x >= _min.x && _pos.x <= _max.x && _pos.y >= _min.y && _pos.y <= _max.y;
        }
    }
}
