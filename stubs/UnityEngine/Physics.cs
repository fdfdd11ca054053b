// Stand-in for Unity's 3D physics queries: rays, box colliders and Physics.Raycast against the
// active box colliders of the scene (no bodies, no simulation).
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The nearest hit of the ray within maxDistance.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!Intersect(ray, out float distance) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(distance), distance = distance };
			return true;
		}

		protected abstract bool Intersect(Ray ray, out float distance);
	}

	/// <summary>A box (center and size in the object's space, turned and scaled with it).</summary>
	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		protected override bool Intersect(Ray ray, out float distance)
		{
			// The ray in the box's space (slab test); distances are measured back in world space.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - m_Center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - m_Center - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = o[axis], da = d[axis], half = m_Size[axis] / 2f;
				if (Mathf.Abs(da) < 1e-6f)
				{
					if (oa < -half || oa > half) { distance = 0; return false; }
					continue;
				}
				float t1 = (-half - oa) / da, t2 = (half - oa) / da;
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			distance = tMin >= 0 ? tMin : tMax;
			return tMax >= Mathf.Max(tMin, 0f);
		}
	}

	public static class Physics
	{
		/// <summary>The nearest of the active, enabled colliders the ray hits within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool hit = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!hit || h.distance < hitInfo.distance)) { hitInfo = h; hit = true; }
			return hit;
		}
	}
}
