// Stand-in for Unity's engine, not Unity: transforms through the parent chain, and the UI's
// RectTransform with the rect that its anchors and offsets give inside its parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        internal Vector3 lossyScale =>
            parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// With worldPositionStays the world pose is kept; otherwise the local values are.
        /// </summary>
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y,
                    worldScale.z / parentScale.z);
            }

            if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject);
        }

        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        /// <summary>
        /// Rotates about the object's own axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 forward = worldPosition - position;
            if (forward.magnitude > 1e-5f) rotation = Quaternion.LookRotation(forward, Vector3.up);
        }

        internal virtual void CopyPose(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }
    }

    /// <summary>
    /// This stub's Rect holds only a width and a height. Unity's Rect also carries a position (x,
    /// y, min, max and center), and none of that exists here.
    /// </summary>
    public struct Rect
    {
        public float width, height;
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// A root rect, such as a canvas, spans the screen.
        /// </summary>
        private Vector2 ParentSize()
        {
            if (parent is RectTransform p)
            {
                Rect r = p.rect;
                return new Vector2(r.width, r.height);
            }

            return new Vector2(Screen.width, Screen.height);
        }

        public Rect rect
        {
            get
            {
                Vector2 size = ParentSize();
                return new Rect
                {
                    width = (anchorMax.x - anchorMin.x) * size.x + offsetMax.x - offsetMin.x,
                    height = (anchorMax.y - anchorMin.y) * size.y + offsetMax.y - offsetMin.y
                };
            }
        }

        /// <summary>
        /// Sets the size along one axis around the rect's centre, keeping its anchors.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // This stub has no pivot, so the change is always split evenly between the two offsets
            // and the rect grows about its centre. For example, widening from 40 to 60 moves
            // offsetMin.x down by 10 and offsetMax.x up by 10. Unity keeps the pivot fixed
            // instead, which agrees with this only for a centred pivot.
            if (axis == Axis.Horizontal)
            {
                float change = size - rect.width;
                offsetMin.x -= change * 0.5f;
                offsetMax.x += change * 0.5f;
            }
            else
            {
                float change = size - rect.height;
                offsetMin.y -= change * 0.5f;
                offsetMax.y += change * 0.5f;
            }
        }

        internal override void CopyPose(Transform source)
        {
            base.CopyPose(source);
            if (source is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                offsetMin = r.offsetMin;
                offsetMax = r.offsetMax;
            }
        }
    }
}
