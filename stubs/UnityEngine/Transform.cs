// Stand-in for the Unity engine's Transform and RectTransform: a parent/child tree with local
// position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// World position, rotation and lossy scale are composed up the parent chain on every read;
    /// SetParent moves the object between its parent's children and the host's root list, and a new
    /// root is flagged as a prefab if it or its old root was one.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by)
        {
            return by == 0 ? 0 : value / by;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasPrefab = gameObject.isPrefab || IsUnderPrefab();
            if (parentTransform is null)
            {
                EngineHost.roots.Remove(gameObject);
            }
            else
            {
                parentTransform.children.Remove(this);
            }

            parentTransform = newParent;
            if (newParent is null)
            {
                gameObject.isPrefab = wasPrefab;
                EngineHost.roots.Add(gameObject);
            }
            else
            {
                newParent.children.Add(this);
            }

            // Unity also keeps world scale; only position and rotation come back here.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }

            EngineHost.Refresh(gameObject);
        }

        private bool IsUnderPrefab()
        {
            Transform root = this;
            while (!(root.parentTransform is null))
            {
                root = root.parentTransform;
            }

            return root.gameObject.isPrefab;
        }

        /// <summary>
        /// Direct children by exact name only; Unity's Find also follows slash-separated paths.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }

            return null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 sizeDelta { get; set; }
    }
}
