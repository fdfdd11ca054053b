// Stand-in for Unity's Transform and RectTransform: the parent/child hierarchy, local and world
// position, rotation and scale, and the RectTransform anchor/pivot/size rules.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] internal Vector3 m_LocalPosition;
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

		internal List<Transform> Children() => new List<Transform>(children);

		/// <summary>Takes the place of another transform on the same object (AddComponent&lt;RectTransform&gt;).</summary>
		internal virtual void TakeOver(Transform old)
		{
			m_Parent = old.m_Parent;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(old)] = this;
			foreach (Transform c in old.children) { c.m_Parent = this; children.Add(c); }
			m_LocalPosition = old.m_LocalPosition;
			m_LocalRotation = old.m_LocalRotation;
			m_LocalScale = old.m_LocalScale;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}
		public Transform root => m_Parent == null ? this : m_Parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => Children().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			m_Parent?.children.Remove(this);
			m_Parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (!wasActive && nowActive) GameObject.ActivateTree(gameObject);
			else if (wasActive && !nowActive) GameObject.DeactivateTree(gameObject);
			OnHierarchyChanged();
		}
		internal virtual void OnHierarchyChanged() { }
		static float Div(float a, float b) => b == 0 ? a : a / b;

		/// <summary>
		/// In this stub a root transform reports 0, and SetSiblingIndex leaves it where it is.
		/// Unity gives and changes a root's place among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) return;
			m_Parent.children.Remove(this);
			m_Parent.children.Insert(Mathf.Clamp(index, 0, m_Parent.children.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void DetachChildren() { foreach (Transform c in Children()) c.SetParent(null); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

		/// <summary>A descendant by name or by a path of names ("a/b").</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - localPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 r = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return m_Parent == null ? r : m_Parent.TransformVector(r);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 r = m_Parent == null ? v : m_Parent.InverseTransformVector(v);
			r = Quaternion.Inverse(m_LocalRotation) * r;
			return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		/// <summary>
		/// This stub adds the rotated step to localPosition, in the parent's space. Unity's
		/// Translate, with its default Space.Self, moves the world position by
		/// TransformDirection(d), so the two differ under a rotated or scaled parent.
		/// </summary>
		public void Translate(Vector3 d) => localPosition += m_LocalRotation * d;
		public void Rotate(Vector3 euler) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		/// <summary>
		/// This stub's body is empty, so the rotation never changes. Unity turns the transform so
		/// that its forward axis points at the target.
		/// </summary>
		public void LookAt(Vector3 target) { }
	}

	public enum DrivenTransformProperties
	{
		None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPositionZ = 8,
		Rotation = 16, ScaleX = 32, ScaleY = 64, ScaleZ = 128, AnchorMinX = 256, AnchorMinY = 512,
		AnchorMaxX = 1024, AnchorMaxY = 2048, SizeDeltaX = 4096, SizeDeltaY = 8192, PivotX = 16384, PivotY = 32768,
		AnchoredPosition = 6, AnchorMin = 768, AnchorMax = 3072, SizeDelta = 12288, Pivot = 49152
	}

	/// <summary>Records which RectTransform properties a layout component drives; nothing is locked here.</summary>
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
		public void Clear() { }
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		[NonSerialized] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[NonSerialized] internal Vector2 m_AnchoredPosition;
		[NonSerialized] float m_Z;

		internal override void TakeOver(Transform old)
		{
			base.TakeOver(old);
			m_AnchoredPosition = old.m_LocalPosition;
			m_Z = old.m_LocalPosition.z;
		}

		Rect ParentRect => m_Parent is RectTransform p ? p.rect : Rect.zero;

		Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = new Vector2(m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x, m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
				return pr.min + Vector2.Scale(pr.size, a);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentRect.size;
				Vector2 size = Vector2.Scale(ps, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-Vector2.Scale(m_Pivot, size), size);
			}
		}

		public override Vector3 localPosition
		{
			get { Vector2 p = AnchorReference + m_AnchoredPosition; return new Vector3(p.x, p.y, m_Z); }
			set { m_AnchoredPosition = (Vector2)value - AnchorReference; m_Z = value.z; }
		}
		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_Z); }
			set { m_AnchoredPosition = value; m_Z = value.z; }
		}
		public Vector2 anchorMin { get { return m_AnchorMin; } set { Change(() => m_AnchorMin = value); } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { Change(() => m_AnchorMax = value); } }
		public Vector2 pivot { get { return m_Pivot; } set { Change(() => m_Pivot = value); } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { Change(() => m_SizeDelta = value); } }
		public Vector2 offsetMin
		{
			get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				Change(() => { m_SizeDelta -= d; m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); });
			}
		}
		public Vector2 offsetMax
		{
			get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				Change(() => { m_SizeDelta += d; m_AnchoredPosition += Vector2.Scale(d, m_Pivot); });
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 ps = ParentRect.size;
			Vector2 sd = m_SizeDelta;
			sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
			sizeDelta = sd;
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0);
			corners[1] = new Vector3(r.xMin, r.yMax, 0);
			corners[2] = new Vector3(r.xMax, r.yMax, 0);
			corners[3] = new Vector3(r.xMax, r.yMin, 0);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}

		/// <summary>Applies a change and, when this rect's size changed, tells this object and its children.</summary>
		void Change(Action apply)
		{
			Rect before = rect;
			apply();
			if (rect != before) DimensionsChanged(this);
		}
		internal override void OnHierarchyChanged() => DimensionsChanged(this);
		static void DimensionsChanged(Transform t)
		{
			if (t.gameObject == null || !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components.ToArray())
				if (c is Behaviour b && b.isActiveAndEnabled && b.awoken) Lifecycle.Call(b, "OnRectTransformDimensionsChange");
			foreach (Transform child in t.Children()) DimensionsChanged(child);
		}
	}
}
