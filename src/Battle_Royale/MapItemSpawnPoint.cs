/*
 * A one-shot trigger that asks MapItemSpawner to spawn its assigned item the first time a
 * qualifying IMapItemSpawnPointUser enters it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
    public class MapItemSpawnPoint : MonoBehaviour
    {
        List<ItemType> spawnTypes;

        private bool _allTypesAvailable = true;

        private void Start()
        {
            isSpawned = false;
        }

        public bool isSpawned;
        public string mapItemName;
		public int id;

        private void OnTriggerEnter(Collider col)
        {
            IMapItemSpawnPointUser item = col.GetComponent<IMapItemSpawnPointUser>();
            // Colliders on layer 18 may carry the user component on a parent instead of on
            // themselves.
            if (item == null && col.gameObject.layer == 18) {
                item = col.GetComponentInParent<IMapItemSpawnPointUser>();
            }

            if (item == null) {
                return;
            }

            if (!item.IsCanTriggerSpawnPoint()) {
                return;
            }

            if (isSpawned) {
                return;
            }

            // Marking the point and deactivating it before spawning keeps later triggers from
            // spawning a second item.
            isSpawned = true;
            gameObject.SetActive(false);
            RaycastHit hit = new RaycastHit();
            // The item lands where a 10-unit downward ray hits something, or at the point's own
            // position if nothing is hit.
            Physics.Raycast(transform.position, Vector3.down, out hit,10f);

            Vector3 posToSpawn = Vector3.zero;

            if (hit.collider == null)
            {
                posToSpawn = transform.position;
            }
            else
            {
                posToSpawn = hit.point;
            }

            MapItemSpawner.Instance.SpawnMapItem(mapItemName, posToSpawn);
        }
    }
}
