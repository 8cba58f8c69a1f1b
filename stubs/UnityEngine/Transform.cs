// Stand-in for the Unity engine's Transform (Unity is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentInternal;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal override void CopyEngineState(Component source)
		{
			Transform s = (Transform)source;
			localPosition = s.localPosition;
			localRotation = s.localRotation;
			localScale = s.localScale;
		}

		public Transform parent
		{
			get { return parentInternal; }
			set { SetParent(value); }
		}

		// Keeps the world position, rotation and scale, as Unity 4 does.
		void SetParent(Transform newParent)
		{
			if (newParent == parentInternal) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentInternal != null) parentInternal.children.Remove(this);
			parentInternal = newParent;
			if (newParent != null) newParent.children.Add(this);
			localPosition = InverseParentPoint(pos);
			localRotation = newParent == null ? rot : Quaternion.Inverse(newParent.rotation) * rot;
			Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
			localScale = new Vector3(Div(scale.x, ps.x, localScale.x), Div(scale.y, ps.y, localScale.y), Div(scale.z, ps.z, localScale.z));
			EngineHost.Refresh(gameObject);
		}

		static float Div(float a, float b, float fallback)
		{
			return b == 0f ? fallback : a / b;
		}

		Vector3 InverseParentPoint(Vector3 world)
		{
			return parentInternal == null ? world : parentInternal.InverseTransformPoint(world);
		}

		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentInternal != null) t = t.parentInternal;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentInternal == null ? localPosition : parentInternal.TransformPoint(localPosition); }
			set { localPosition = InverseParentPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentInternal == null ? localRotation : parentInternal.rotation * localRotation; }
			set { localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			// This component-wise product ignores the parent's rotation, while Unity derives
			// lossyScale from the world matrix, so the two agree only when the parents' scales are
			// uniform or their axes line up with the child's.
			get { return parentInternal == null ? localScale : Vector3.Scale(parentInternal.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentInternal == null ? v : parentInternal.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x, 0f), Div(v.y, localScale.y, 0f), Div(v.z, localScale.z, 0f));
		}
	}
}
