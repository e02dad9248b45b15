// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy, with local values kept and world position, rotation and scale composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // A child's local position is scaled by its parent's world scale, then turned by its world rotation.
        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + parentTransform.rotation * Scaled(parentTransform.lossyScale, localPosition, false); }
            set { localPosition = ReferenceEquals(parentTransform, null) ? value : Scaled(parentTransform.lossyScale, Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), true); }
        }
        // Under an unturned parent the local rotation is the world one, so it keeps the Euler angles it was made from.
        public Quaternion rotation
        {
            get { Quaternion turn = ParentRotation(); return turn == Quaternion.identity ? localRotation : turn * localRotation; }
            set { Quaternion turn = ParentRotation(); localRotation = turn == Quaternion.identity ? value : Quaternion.Inverse(turn) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 lossyScale { get { return ReferenceEquals(parentTransform, null) ? localScale : Scaled(parentTransform.lossyScale, localScale, false); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return ReferenceEquals(parentTransform, null) ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
            parentTransform = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
                localScale = ReferenceEquals(p, null) ? worldScale : Scaled(p.lossyScale, worldScale, true);
            }
            if (!wasActive && gameObject.activeInHierarchy) gameObject.Activate();
            else if (wasActive && !gameObject.activeInHierarchy) gameObject.DeactivateTree(false);
        }

        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// A root gives 0 here, unlike Unity, which gives its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return ReferenceEquals(parentTransform, null) ? 0 : parentTransform.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Root objects are not reordered in this stub, unlike Unity.
            if (ReferenceEquals(parentTransform, null)) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(System.Math.Max(0, System.Math.Min(index, parentTransform.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in at.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (ReferenceEquals(next, null)) return null;
                at = next;
            }
            return at;
        }

        public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }
        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Scaled(lossyScale, point, false);
        }

        Quaternion ParentRotation() { return ReferenceEquals(parentTransform, null) ? Quaternion.identity : parentTransform.rotation; }

        // v multiplied (or, to undo a scale, divided) component by component by scale; as in the engine, a
        // flat side (a scale of 0, as a Vector2 scale leaves on z) undoes to 0.
        static Vector3 Scaled(Vector3 scale, Vector3 v, bool undo)
        {
            if (!undo) return new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);
            return new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
        }

        internal List<Transform> Children() { return new List<Transform>(children); }
        public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

        internal void BecomeRect(RectTransform rect)
        {
            rect.parentTransform = parentTransform;
            rect.localPosition = localPosition;
            rect.localRotation = localRotation;
            rect.localScale = localScale;
            rect.children.AddRange(children);
            foreach (Transform c in children) c.parentTransform = rect;
            if (!ReferenceEquals(parentTransform, null)) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            gameObject.ReplaceTransform(rect);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// offsetMin and offsetMax are stored apart from sizeDelta and anchoredPosition here,
        /// whereas Unity derives each of these from the others and the anchors.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// Size comes from sizeDelta alone, with no anchors, unlike Unity, where anchors set apart
        /// add the parent's span.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Always true, and the rectangle's rotation and scale are ignored, unlike Unity, which
            // maps the point into the rectangle's local space through its full transform.
            Vector3 world = ReferenceEquals(cam, null) ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = (Vector2)(world - rect.position);
            return true;
        }
    }
}
