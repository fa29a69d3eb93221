using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Pool of copies of one prefab, created inactive under the parent. An expandable pool grows
    /// when it runs dry; a fixed one hands out its oldest active object again instead.
    /// </summary>
    public class UnityObjectPool<T> where T : Component
    {
        private readonly Transform parent;
        private readonly T prefab;
        private readonly bool expandable;
        private readonly Stack<T> availableObjects = new Stack<T>();
        private readonly List<T> activeObjects = new List<T>();

        public UnityObjectPool(Transform parent, T prefab, int size, bool expandable = false)
        {
            this.parent = parent;
            this.prefab = prefab;
            this.expandable = expandable;

            for (int i = 0; i < size; i++)
            {
                T pooledObject = Object.Instantiate(prefab, parent);
                pooledObject.gameObject.SetActive(false);
                availableObjects.Push(pooledObject);
            }
        }

        public T Pull(bool activate = true)
        {
            T pulledObject;
            if (availableObjects.Count > 0)
            {
                pulledObject = availableObjects.Pop();
            }
            else if (expandable || activeObjects.Count == 0)
            {
                pulledObject = Object.Instantiate(prefab, parent);
            }
            else
            {
                pulledObject = activeObjects[0];
                activeObjects.RemoveAt(0);
            }

            pulledObject.gameObject.SetActive(activate);
            activeObjects.Add(pulledObject);
            return pulledObject;
        }

        /// <summary>
        /// An object that is not out of this pool is left alone.
        /// </summary>
        public void Put(T pooledObject)
        {
            if (!activeObjects.Remove(pooledObject))
            {
                return;
            }

            pooledObject.gameObject.SetActive(false);
            availableObjects.Push(pooledObject);
        }

        public List<T> GetActiveObjects()
        {
            return activeObjects;
        }
    }
}
