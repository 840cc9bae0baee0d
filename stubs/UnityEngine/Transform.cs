// Stand-in for Unity's Transform and RectTransform: the hierarchy, local position/rotation/scale
// under the parent, and the world values made from them.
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
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => parentValue;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Enumerates a copy of the child list taken at this call, so a foreach that reparents
        /// children still visits every original child, unlike Unity, whose enumerator reads the
        /// live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentValue)) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Engine.SceneData scene = Engine.RootOf(gameObject).sceneData;

            if (parentValue != null) parentValue.children.Remove(this);
            else scene?.roots.Remove(gameObject);
            gameObject.sceneData = null;
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                gameObject.sceneData = scene;
                scene?.roots.Add(gameObject);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotationValue = localRotationValue * turn;
            else rotation = turn * rotation;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    /// <summary>A UI transform whose pivot and anchors sit at its centre: its rect is its sizeDelta.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Rect rect => new Rect(-sizeDelta / 2f, sizeDelta);

        public Vector2 offsetMin
        {
            get => (Vector2)localPosition - sizeDelta / 2f;
            set => SetOffsets(value, offsetMax);
        }

        public Vector2 offsetMax
        {
            get => (Vector2)localPosition + sizeDelta / 2f;
            set => SetOffsets(offsetMin, value);
        }

        private void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            Vector2 centre = (min + max) / 2f;
            localPosition = new Vector3(centre.x, centre.y, localPosition.z);
        }
    }
}
