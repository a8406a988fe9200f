// Stand-in for Unity's engine (UnityEngine): Transform, the hierarchy with position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return up is null ? localPosition : up.TransformPoint(localPosition); }
			set { localPosition = up is null ? value : up.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return up is null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up is null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the scales component by component and ignores the parents' rotations, whereas
		/// Unity's lossyScale accounts for rotated parents.
		/// </summary>
		public Vector3 lossyScale => up is null ? localScale : Vector3.Scale(up.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return up is null ? p : up.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = (up is null ? point : up.InverseTransformPoint(point)) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		// Setting the parent keeps the world position, rotation and scale; the child goes last.
		public Transform parent
		{
			get { return up; }
			set
			{
				if (ReferenceEquals(value, up))
				{
					return;
				}
				bool was = gameObject.running;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = up is null ? Vector3.one : up.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				Host.Moved(gameObject, was);
			}
		}

		public Transform root => up is null ? this : up.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		// A direct child by name.
		public Transform FindChild(string name)
		{
			// Only direct children are searched, so a name containing '/' finds nothing here,
			// unlike Unity's Transform.Find, which follows such a path down the hierarchy.
			foreach (Transform child in children)
			{
				if (child.gameObject.name == name)
				{
					return child;
				}
			}
			return null;
		}

		// Euler angles in local space.
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}

		// For Instantiate: the same local values, under the given parent.
		internal void CopyLocal(Transform from, Transform parent)
		{
			localPosition = from.localPosition;
			localRotation = from.localRotation;
			localScale = from.localScale;
			up = parent;
			parent?.children.Add(this);
		}
	}
}
