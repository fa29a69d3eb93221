/*
 * Maps 2D colliders to the objects that own them, so trigger handlers can get from a hit
 * Collider2D to its typed component. RegisterObject fills the map and GetObjectByCollider reads
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
    public class CollisionMapManager : Logic.JuicyManager<CollisionMapManager>
    {
        private Dictionary<Collider2D, Object> colliderToObjectMap;

        public override void OnCreate()
        {
            base.OnCreate();
            colliderToObjectMap = new Dictionary<Collider2D, Object>();
        }

        /// <summary>
        /// OnCreate must run first to create the map. Null colliders are ignored, and the first
        /// registration for a collider wins.
        /// </summary>
        public void RegisterObject(Collider2D collider, Object obj)
        {
            if (collider == null)
            {
                return;
            }
            
            if (!colliderToObjectMap.ContainsKey(collider))
            {
                colliderToObjectMap.Add(collider, obj);
            }
        }

        /// <summary>
        /// The object registered for the collider, or null when there is none of that type.
        /// </summary>
        public T GetObjectByCollider<T>(Collider2D collider) where T : Object
        {
            Object obj;
            // A null collider is not checked here, and Dictionary throws on a null key.
            colliderToObjectMap.TryGetValue(collider, out obj);
            return obj as T;
        }
    }
}
