// Stand-in for Unity: Transform, with parents, position and rotation (no scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }

		// Keeps the world pose, as Unity does.
		public void SetParent(Transform newParent)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
			position = p;
			rotation = r;
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		/// <summary>
		/// Ignores scale, which this stub lacks; Unity's InverseTransformPoint also divides by the
		/// transform's scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Quaternion.Inverse(rotation) * (point - position);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}
	}
}
