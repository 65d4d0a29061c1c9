// Stand-in for Unity's Transform and RectTransform (UnityEngine), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Vector3 localPositionField = Vector3.zero;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentField, null) ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = ReferenceEquals(parentField, null) ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentField, null) ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = ReferenceEquals(parentField, null) ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(parentField, null) ? localScaleField : Mul(parentField.lossyScale, localScaleField); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = FromTo(Vector3.up, value); }
        }

        /// <summary>
        /// No setter here; Unity's right can also be set.
        /// </summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        /// <summary>
        /// Read-only here, while Unity's parent can be set, acting like SetParent.
        /// </summary>
        public Transform parent
        {
            get { return parentField; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here; Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Children are copied first, so moving them during a foreach skips none; Unity reads
            // each child by index as it goes, so it can skip some.
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentField)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (!ReferenceEquals(parentField, null)) parentField.children.Remove(this);
            parentField = newParent;
            if (!ReferenceEquals(newParent, null))
            {
                newParent.children.Add(this);
                if (newParent.gameObject.prefab) MarkPrefab(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScaleField = ReferenceEquals(newParent, null) ? scale : Div(scale, newParent.lossyScale);
            }
            Engine.SyncTree(gameObject);
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children) MarkPrefab(child.gameObject);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPositionField + localRotationField * Mul(localScaleField, point);
            return ReferenceEquals(parentField, null) ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = ReferenceEquals(parentField, null) ? point : parentField.InverseTransformPoint(point);
            return Div(Quaternion.Inverse(localRotationField) * (p - localPositionField), localScaleField);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            Vector3 axis = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            float dot = Mathf.Clamp(a.x * b.x + a.y * b.y + a.z * b.z, -1f, 1f);
            if (axis.sqrMagnitude < 1e-12f)
            {
                if (dot > 0f) return Quaternion.identity;
                axis = Mathf.Abs(a.x) < 0.9f ? new Vector3(0f, -a.z, a.y) : new Vector3(-a.z, 0f, a.x);
            }
            return Quaternion.AngleAxis((float)(Math.Acos(dot) * 180.0 / Math.PI), axis);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Only localPosition's x and y here; Unity measures anchoredPosition from the anchors and
        /// pivot, so the two match only in some layouts.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
