/*
 * Keeps inactive copies of one prefab under this transform and reuses them instead of creating new
 * objects each time. Init must run first: it sets the prefab and name and creates 8 copies. Spawn
 * pops a free copy, reparents and activates it, and grows the pool when no copy is free. Despawn
 * deactivates the copy and returns it to this transform and the free stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameObjectPool : MonoBehaviour
    {
        private GameObject orig = null;
        private string objName = null;
        public bool Ready { get; private set; } = false;

        /// <summary>
        /// list holds every copy created, free holds the inactive ones ready for reuse, and spawned
        /// holds the ones handed out.
        /// </summary>
        List<GameObject> list = new List<GameObject>();
        Stack<GameObject> free = new Stack<GameObject>();
        List<GameObject> spawned = new List<GameObject>();

        public void Init(GameObject _orig, string _objName)
        {
            orig = _orig;
            objName = _objName;
            Enlarge();
            Ready = true;
        }

        /// <summary>
        /// Growth doubles the pool: the first call gives 8, then 16, then 32, and Enlarge creates
        /// copies until list reaches that total.
        /// </summary>
        private int NewCapacity()
        {
            if (list.Count == 0)
                return 8;
            else
                return list.Count * 2;
        }

        void Enlarge()
        {
            var cap = NewCapacity();
            // The countdown limits a single Enlarge to 999 new instances.
            var d = 1000;

            while (list.Count < cap && --d > 0) {
                var obj = Instantiate(orig, transform);
                obj.name = objName;
                obj.gameObject.SetActive(false);
                list.Add(obj);
                free.Push(obj);
            }
        }

        public GameObject Spawn(Transform parent, bool worldPosition = false)
        {
            if (free.Count > 0) {
                return SpawnFromFree(parent, worldPosition);
            } else {
                Enlarge();
                return SpawnFromFree(parent, worldPosition);
            }
        }

        GameObject SpawnFromFree(Transform parent, bool worldPosition = false)
        {
            var obj = free.Pop();
            spawned.Add(obj);
            // With a null parent the copy stays under the pool's transform.
            if (parent != null)
                obj.transform.SetParent(parent, worldPosition);
            obj.gameObject.SetActive(true);
            return obj;
        }

        public void Despawn(GameObject res, bool worldPosition = false)
        {
            res.gameObject.SetActive(false);
            res.transform.SetParent(transform, worldPosition);
            free.Push(res);
            spawned.Remove(res);
        }

        /// <summary>
        /// Lets callers check that an object is in this pool's spawned set before calling Despawn,
        /// which does not check this itself.
        /// </summary>
        public bool CanDespawn(GameObject res)
        {
            return spawned.Contains(res);
        }
    }
}
