/*
 * A pool of inactive copies of one prefab, kept under this component's transform. Init must be
 * called first: it creates the initial batch and marks the pool Ready. Spawn takes a free
 * instance, growing the pool when none is free, and subscribes to the instance's Despawned event,
 * so an instance that despawns itself comes back to the pool. Despawn puts an instance back,
 * inactive and under the pool.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    using UnityEngine;

    public class TypedPool : MonoBehaviour
    {
        private BaseObj orig;
        private string objName;

        /// <summary>
        /// list holds every instance created, free holds the inactive ones ready to hand out, and
        /// spawned holds those currently out.
        /// </summary>
        private List<BaseObj> list = new List<BaseObj>();
        private Stack<BaseObj> free = new Stack<BaseObj>();
        private List<BaseObj> spawned = new List<BaseObj>();
        public bool Ready{ get; private set; }


        /// <summary>
        /// Создание пула
        /// </summary>
        /// <param name="_orig">префаб для обьектов</param>
        /// <param name="_objName">название префаба</param>
        public void Init<T>(T _orig, string _objName) where T : BaseObj
        {
            orig = _orig;
            objName = _objName;

            this.Enlarge();
            this.Ready = true;
        }

        /// <summary>
        /// Вычисление колличества минимального затычка и создания пула
        /// </summary>
        private int NewCapacity()
        {
            // The first batch uses the prefab's PreSpawn, or 4 when that is zero or negative;
            // later batches double the total, e.g. 4 grows to 8, then 16.
            if (this.list.Count == 0)
            {
                return orig.PreSpawn <= 0 ? 4 : orig.PreSpawn;
            } 
            
            
            return this.list.Count * 2;
        }

        /// <summary>
        /// Создание обьектов в пуле.
        /// </summary>
        private void Enlarge()
        {
            int newCapacity = this.NewCapacity();
            while (this.list.Count < newCapacity)
            {
                // Each new instance is parented to the pool, deactivated and pushed onto free.
                var instance = Instantiate(orig, this.transform, false);
                instance.name = objName;
                instance.gameObject.SetActive(false);
                this.list.Add(instance);
                this.free.Push(instance);
            }
        }

        /// <summary>
        /// Взять обьект из пула
        /// </summary>
        /// <param name="parent"> Parent </param>
        public T Spawn<T>(Transform parent) 
            where T : BaseObj
        {
            if (this.free.Count > 0)
            {
                return this.SpawnFromFree<T>(parent);
            }

            this.Enlarge();

            return this.SpawnFromFree<T>(parent);
        }


        private T SpawnFromFree<T>(Transform parent)
            where T : BaseObj
        {
            // The most recently freed instance is handed out first.
            var instance = this.free.Pop();
            this.spawned.Add(instance);
            

            if (parent != null)
            {
                instance.transform.SetParent(parent, false);
            }

            instance.gameObject.SetActive(true);
            instance.Spawn(this);
            
            // The handler is added each time the instance leaves the pool and removed again in
            // Despawn.
            instance.Despawned += OnDespawned;
            
            return instance as T;
        }

        private void OnDespawned(object sender, EventArgs e)
        {
            this.Despawn(sender as BaseObj);
        }

        /// <summary>
        /// Ignores null; otherwise deactivates and reparents the object before returning it to
        /// free.
        /// </summary>
        public void Despawn(BaseObj res)
        {
            if (res == null)
            {
                return;
            }

            res.gameObject.SetActive(false);
            res.transform.SetParent(this.transform, false);
            this.free.Push(res);
            this.spawned.Remove(res);

            res.Despawned -= OnDespawned;
        }

        public void DespawnAll()
        {
            // Iterates backwards so the loop stays valid while despawning removes entries from
            // spawned, as Despawn here does.
            for (int i = this.spawned.Count - 1; i >= 0; i--)
            {
                this.spawned[i].Despawn();
            }
        }
    }
}
