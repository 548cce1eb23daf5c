// Stand-in for the Unity engine: Transform hierarchy (sibling order, positions without rotation) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only the world position is kept when worldPositionStays is true. Unity also keeps the
        /// world rotation and scale by changing the local ones.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.SetScene(newParent.gameObject.scene);
            }
            if (worldPositionStays) position = world;
            if (!wasActive && gameObject.activeInHierarchy) Engine.Wake(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
        }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Rotation plays no part here: localEulerAngles is never read. Unity applies the parent
        /// chain's rotation as well as its scale and position.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }

    /// <summary>Every GameObject of the stand-in carries a RectTransform, so UI objects need no special creation.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>Size in local units: sizeDelta plus the anchors' share of the parent's size.</summary>
        internal Vector2 Size
        {
            get
            {
                Vector2 parentSize = parent is RectTransform p ? p.Size : Vector2.zero;
                return sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentSize);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Vector2 size = Size, min = -Vector2.Scale(pivot, size);
            corners[0] = TransformPoint(new Vector3(min.x, min.y));
            corners[1] = TransformPoint(new Vector3(min.x, min.y + size.y));
            corners[2] = TransformPoint(new Vector3(min.x + size.x, min.y + size.y));
            corners[3] = TransformPoint(new Vector3(min.x + size.x, min.y));
        }
    }
}
